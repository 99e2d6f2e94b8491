/*
 * Holds a fixed table of country dialing prefixes, each pairing a display name, a dialing code and
 * a separate WhatsApp-form code, with ToString giving the text shown for an entry.
 */
namespace MivoRio.POSCelulares.Common.Models
{
    /// <summary>
    /// A mutable struct: reading an element of Prefijos into a variable copies it, so setting
    /// properties on that copy leaves the table unchanged.
    /// </summary>
    public struct PrefijoTelefonico
    {
        /// <summary>
        /// Parameter wppCode fills WhatsAppCode; no format check is made on any argument.
        /// </summary>
        public PrefijoTelefonico(string pais, string codigo, string wppCode)
        {
            Pais = pais;
            Codigo = codigo;
            WhatsAppCode = wppCode;
        }

        public string Pais { get; set; }
        public string Codigo { get; set; }

        /// <summary>
        /// Digits only, and not always Codigo without its plus sign: México pairs "+52" with "521",
        /// and Jamaica's "+1 876" becomes "1876".
        /// </summary>
        public string WhatsAppCode { get; set; }

        /// <summary>
        /// For México this gives "México (+52)"; a default struct has null fields and gives " ()",
        /// since null concatenates as empty.
        /// </summary>
        public override string ToString()
        {
            return Pais + " (" + Codigo + ")";
        }

        /// <summary>
        /// México and USA lead, and the rest run alphabetically by Spanish name. Several entries
        /// share "+1" (USA, Canadá, Puerto Rico), so looking up a country by code gives no unique
        /// result. Any stored index into this array points at a different entry after an insertion.
        /// </summary>
        public static PrefijoTelefonico[] Prefijos = {
            new PrefijoTelefonico("México", "+52", "521"),
            new PrefijoTelefonico("USA", "+1", "1"),
            new PrefijoTelefonico("Alemania", "+49", "49"),
            new PrefijoTelefonico("Argentina", "+54", "54"),
            new PrefijoTelefonico("Australia", "+61", "61"),
            new PrefijoTelefonico("Austria", "+43", "43"),
            new PrefijoTelefonico("Bolivia", "+591", "591"),
            new PrefijoTelefonico("Brasil", "+55", "55"),
            new PrefijoTelefonico("Canadá", "+1", "1"),
            new PrefijoTelefonico("Chile", "+56", "56"),
            new PrefijoTelefonico("Colombia", "+57", "57"),
            new PrefijoTelefonico("Corea del Sur", "+82", "82"),
            new PrefijoTelefonico("Cuba", "+53", "53"),
            new PrefijoTelefonico("Dinamarca", "+45", "45"),
            new PrefijoTelefonico("Ecuador", "+593", "593"),
            new PrefijoTelefonico("El Salvador", "+503", "503"),
            new PrefijoTelefonico("Eslovaquia", "+421", "421"),
            new PrefijoTelefonico("España", "+34", "34"),
            new PrefijoTelefonico("Finlandia", "+358", "358"),
            new PrefijoTelefonico("Francia", "+33", "33"),
            new PrefijoTelefonico("Grecia", "+30", "30"),
            new PrefijoTelefonico("Guatemala", "+502", "502"),
            new PrefijoTelefonico("Haití", "+509", "509"),
            new PrefijoTelefonico("Honduras", "+504", "504"),
            new PrefijoTelefonico("Hong Kong", "+852", "852"),
            new PrefijoTelefonico("India", "+91", "91"),
            new PrefijoTelefonico("Irlanda", "+353", "353"),
            new PrefijoTelefonico("Italia", "+39", "39"),
            new PrefijoTelefonico("Jamaica", "+1 876", "1876"),
            new PrefijoTelefonico("Japón", "+81", "81"),
            new PrefijoTelefonico("Nicaragua", "+505", "505"),
            new PrefijoTelefonico("Noruega", "+47", "47"),
            new PrefijoTelefonico("Nueva Zelanda", "+64", "64"),
            new PrefijoTelefonico("Países Bajos", "+31", "31"),
            new PrefijoTelefonico("Panamá", "+507", "507"),
            new PrefijoTelefonico("Paraguay", "+595", "595"),
            new PrefijoTelefonico("Perú", "+51", "51"),
            new PrefijoTelefonico("Polonia", "+48", "48"),
            new PrefijoTelefonico("Portugal", "+351", "351"),
            new PrefijoTelefonico("Puerto Rico", "+1", "1"),
            new PrefijoTelefonico("Reino Unido", "+44", "44"),
            new PrefijoTelefonico("Rep. Dominicana", "+1 809", "1809"),
            new PrefijoTelefonico("República Checa", "+420", "420"),
            new PrefijoTelefonico("Rusia", "+7", "7"),
            new PrefijoTelefonico("Singapur", "+65", "65"),
            new PrefijoTelefonico("Sudáfrica", "+27", "27"),
            new PrefijoTelefonico("Suecia", "+46", "46"),
            new PrefijoTelefonico("Suiza", "+41", "41"),
            new PrefijoTelefonico("Taiwán", "+886", "886"),
            new PrefijoTelefonico("Turquía", "+90", "90"),
            new PrefijoTelefonico("Uruguay", "+598", "598"),
            new PrefijoTelefonico("Venezuela", "+58", "58"),
        };
    }
}
