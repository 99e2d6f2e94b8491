/*
 * Groups fixed encoder settings: a custom alphabet, a minimum output length and a block list of
 * words that shouldn't appear in encoded strings. All members are static, so every consumer shares
 * the same values.
 */
using System.Collections.Generic;

namespace MivoRio.POSCelulares.Common.Constants
{
    /// <summary>
    /// Unlike the consts, BlockList is a static readonly field built once when the type
    /// initializes, so it is read at run time; its entries are plain strings, often listed in
    /// several letter-case spellings.
    /// </summary>
    public static class SqidEncoderConstants
    {
        /// <summary>
        /// As a const, this value is copied into referencing assemblies when they compile, so
        /// changing it needs those rebuilt.
        /// </summary>
        public const string Alphabet = "M5feR2xPr8uVBbmq1aiXQphFHo3v";

        /// <summary>
        /// A minimum of 5; the same const rebuild rule applies.
        /// </summary>
        public const int MinLength = 5;

        // Some common curse words or any words that you don't want randomly appearing in the
        // encoded string Some people recommend that you substitute certain letters with
        // similar-looking numbers e.g. "fuck" -> "f4ck" or "sh1t"
        public static readonly List<string> BlockList = new()
        {
            "aho1e", "pir1a", "rape", "Rape", "RaPe", "raPe", "boob", "booB", "BooB", "Boob",
            "poop", "pooP", "PooP", "Poop", "popo", "poPo", "PoPo", "Popo", "pipi", "Pipi",
            "PiPi", "piPi", "pip1", "p1pi", "p1p1", "BoBo", "Bobo", "BooBie", "Boobie", "FaP",
            "FaPPeR", "FaPPer", "FaPpeR", "FaPper", "Fap", "FapPeR", "FapPer", "FappeR", "Fapper",
            "FuBaR", "FuBar", "FubaR", "Fubar", "Hoe", "HuMP", "HuMp", "HumP", "Hump", "MaMaR",
            "MaMar", "MamaR", "Mamar", "MoFo", "Mofo", "MuFF", "MuFf", "MufF", "Muff", "PHuQ",
            "PHuq", "PeRRa", "PeRra", "PerRa", "Perra", "PhuQ", "Phuq", "PuBe", "Pube", "QuiM",
            "Quim", "RaBo", "RaMeRa", "RaMera", "Rabo", "RameRa", "Ramera", "RiMMeR", "RiMMer",
            "RiMmeR", "RiMmer", "RimMeR", "RimMer", "RimmeR", "Rimmer", "boBo", "bobo", "booBie",
            "boobie", "faP", "faPPeR", "faPPer", "faPpeR", "faPper", "fap", "fapPeR", "fapPer",
            "fappeR", "fapper", "fuBaR", "fuBar", "fubaR", "fubar", "hoe", "huMP", "huMp", "humP",
            "hump", "maMaR", "maMar", "mamaR", "mamar", "moFo", "mofo", "muFF", "muFf", "mufF", "muff",
            "pHuQ", "pHuq", "peRRa", "peRra", "perRa", "perra", "phuQ", "phuq", "puBe", "pube", "quiM",
            "quim", "raBo", "raMeRa", "raMera", "rabo", "rameRa", "ramera", "riMMeR", "riMMer",
            "riMmeR", "riMmer", "rimMeR", "rimMer", "rimmeR", "rimmer"
        };
    }
}
