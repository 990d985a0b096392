/*
 * Declares the plain data types of the access-control area: small value structs, two enumerations
 * of numbered codes and levels, a two-state flag, and interfaces that let a type expose its
 * content as bytes, as a DataSet, or as a set of entry kinds. None of these types carries
 * behaviour, so any rule about their values lives in the code that fills them. JobInfo ties them
 * together by holding an IEntryLookup alongside token and expiry fields.
 */
using System;
using System.Collections.Generic;

namespace App.AccessControl {
    /// <summary>
    /// Being internal, it is visible only inside this assembly, and a default instance has
    /// DateTime.MinValue as Timestamp and a Count of zero.
    /// </summary>
    internal struct TimedCount {
        public DateTime Timestamp;
        public int Count;
    }

    public interface IPayloadSource {
        ///<summary>
        ///转化为字节流
        ///</summary>
        byte[] GetPayload();
    }

    public interface IDataSetSource {
        /// <summary>
        ///转化为结果集
        /// </summary>
        /// <returns>结果集</returns>
        System.Data.DataSet GetDataSet();
    }

    /// <summary>
    /// Both arrays are reference fields, so default(Payload) holds null for each, and copying the
    /// struct shares the same arrays rather than duplicating their bytes.
    /// </summary>
    public struct Payload {
        public byte[] Signature;
        public byte[] Data;
    }

    /// <summary>
    /// Contains tests membership for one EntryKind, while GetEntries yields the whole set;
    /// JobInfo.Rights carries its set of entry kinds through this interface.
    /// </summary>
    public interface IEntryLookup {
        bool Contains(EntryKind item);
        IEnumerable<EntryKind> GetEntries();
    }

    /// <summary>
    /// End is declared before Start, and the type itself enforces no ordering between the two
    /// values.
    /// </summary>
    public struct Extent {
        public int End;
        public int Start;
    }

    /// <summary>
    /// Disabled has the value 0, so default(FlagState) and any field left unset read as Disabled.
    /// </summary>
    public enum FlagState {
        Enabled = 1,
        Disabled = 0,
    }

    /// <summary>
    /// Named values run without gaps from 1 to 175 and none is 0, so default(EntryKind) is 0, which
    /// Enum.IsDefined reports as undefined; casting any other int to this type also compiles
    /// without a range check.
    /// </summary>
    public enum EntryKind {
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code19 = 19,
        Code20 = 20,
        Code21 = 21,
        Code22 = 22,
        Code23 = 23,
        Code24 = 24,
        Code25 = 25,
        Code26 = 26,
        Code27 = 27,
        Code28 = 28,
        Code29 = 29,
        Code30 = 30,
        Code31 = 31,
        Code32 = 32,
        Code33 = 33,
        Code34 = 34,
        Code35 = 35,
        Code36 = 36,
        Code37 = 37,
        Code38 = 38,
        Code39 = 39,
        Code40 = 40,
        Code41 = 41,
        Code42 = 42,
        Code43 = 43,
        Code44 = 44,
        Code45 = 45,
        Code46 = 46,
        Code47 = 47,
        Code48 = 48,
        Code49 = 49,
        Code50 = 50,
        Code51 = 51,
        Code52 = 52,
        Code53 = 53,
        Code54 = 54,
        Code55 = 55,
        Code56 = 56,
        Code57 = 57,
        Code58 = 58,
        Code59 = 59,
        Code60 = 60,
        Code61 = 61,
        Code62 = 62,
        Code63 = 63,
        Code64 = 64,
        Code65 = 65,
        Code66 = 66,
        Code67 = 67,
        Code68 = 68,
        Code69 = 69,
        Code70 = 70,
        Code71 = 71,
        Code72 = 72,
        Code73 = 73,
        Code74 = 74,
        Code75 = 75,
        Code76 = 76,
        Code77 = 77,
        Code78 = 78,
        Code79 = 79,
        Code80 = 80,
        Code81 = 81,
        Code82 = 82,
        Code83 = 83,
        Code84 = 84,
        Code85 = 85,
        Code86 = 86,
        Code87 = 87,
        Code88 = 88,
        Code89 = 89,
        Code90 = 90,
        Code91 = 91,
        Code92 = 92,
        Code93 = 93,
        Code94 = 94,
        Code95 = 95,
        Code96 = 96,
        Code97 = 97,
        Code98 = 98,
        Code99 = 99,
        Code100 = 100,
        Code101 = 101,
        Code102 = 102,
        Code103 = 103,
        Code104 = 104,
        Code105 = 105,
        Code106 = 106,
        Code107 = 107,
        Code108 = 108,
        Code109 = 109,
        Code110 = 110,
        Code111 = 111,
        Code112 = 112,
        Code113 = 113,
        Code114 = 114,
        Code115 = 115,
        Code116 = 116,
        Code117 = 117,
        Code118 = 118,
        Code119 = 119,
        Code120 = 120,
        Code121 = 121,
        Code122 = 122,
        Code123 = 123,
        Code124 = 124,
        Code125 = 125,
        Code126 = 126,
        Code127 = 127,
        Code128 = 128,
        Code129 = 129,
        Code130 = 130,
        Code131 = 131,
        Code132 = 132,
        Code133 = 133,
        Code134 = 134,
        Code135 = 135,
        Code136 = 136,
        Code137 = 137,
        Code138 = 138,
        Code139 = 139,
        Code140 = 140,
        Code141 = 141,
        Code142 = 142,
        Code143 = 143,
        Code144 = 144,
        Code145 = 145,
        Code146 = 146,
        Code147 = 147,
        Code148 = 148,
        Code149 = 149,
        Code150 = 150,
        Code151 = 151,
        Code152 = 152,
        Code153 = 153,
        Code154 = 154,
        Code155 = 155,
        Code156 = 156,
        Code157 = 157,
        Code158 = 158,
        Code159 = 159,
        Code160 = 160,
        Code161 = 161,
        Code162 = 162,
        Code163 = 163,
        Code164 = 164,
        Code165 = 165,
        Code166 = 166,
        Code167 = 167,
        Code168 = 168,
        Code169 = 169,
        Code170 = 170,
        Code171 = 171,
        Code172 = 172,
        Code173 = 173,
        Code174 = 174,
        Code175 = 175,
    }

    /// <summary>
    /// Level0 is the zero value and therefore the default, even though Level1 is listed first; the
    /// order of members in source does not change their numbers.
    /// </summary>
    public enum Priority {
        Level1 = 1,
        Level0 = 0,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
    }
    public struct Interval {
        public DateTime Created;
        public DateTime Updated;
        /// <summary>
        /// A short holds 16 bits, so Flags ranges from -32768 to 32767.
        /// </summary>
        public short Flags;
    }
    public struct Record {
        public int Index;
        public int Rank;
        public int Weight;
        public string Label;
    }
    /// <summary>
    /// Like TimedCount, this is internal; Rights is an interface reference, so a default JobInfo
    /// has null Rights and null strings, with DateTime.MinValue for Expires.
    /// </summary>
    internal struct JobInfo {
        public DateTime Expires;
        public string TokenHash;
        public string OperatorName;
        public IEntryLookup Rights;
        public string Token;
        public string ClientAddress;
    }
}
