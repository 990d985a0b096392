/*
 * Groups three independent string fields into one mutable value type.
 */
using System;

namespace CertBinding {
	/// <summary>
	/// Default instances hold null in all three fields; assignment copies them.
	/// </summary>
	public struct StringTriple {
		public String FirstText;

		public String SecondText;

		public String ThirdText;
	}
}
