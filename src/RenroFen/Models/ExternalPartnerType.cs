namespace RenroFen.Models
{
    /// <summary>
    /// External electrical suppliers which are integrated in the project
    /// </summary>
    public enum ExternalPartnerType
    {
        Undefined,
        Agilo,
        Algorel,
        Comafranc,
        Partelec,
        Dravanor,
        Siele,
        Socoda,
        Sonepar,
        Yesss,
        Elbridge,
        Elektroskandia,
        Ahlsell,
        Onninen,
        Solar,
        BrarorenRadar,

        // Names under which the app refers to this type, beside those above.
        Unknown = Undefined
    }
}
