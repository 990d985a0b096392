// Stand-in for the outside client library: its version, which must not be newer than the database version row.
using System.Reflection;

[assembly: AssemblyVersion("5.1.0.0")]
