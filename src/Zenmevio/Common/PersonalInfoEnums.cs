namespace Zenmevio.Common
{
    /// <summary>
    /// Blood type of the personal info; sent and stored as its number ("blood-type").
    /// </summary>
    public enum BloodType
    {
        Unknown = 0,
        A = 1,
        B = 2,
        AB = 3,
        O = 4,
        Other = 5,
    }

    /// <summary>
    /// The animal of the Chinese zodiac year of birth ("lunar-animal"): 1 Rat to 12 Pig.
    /// </summary>
    public enum LunarAnimal
    {
        NoSet = 0,
        Unknow = NoSet,
        Unspecified = NoSet,
        Rat = 1,
        Ox,
        Tiger,
        Rabbit,
        Dragon,
        Snake,
        Horse,
        Goat,
        Monkey,
        Rooster,
        Dog,
        Pig,
    }

    /// <summary>
    /// The sign of the zodiac of the birthday ("horoscope"): 1 Aries to 12 Pisces, in calendar
    /// order from 21 March.
    /// </summary>
    public enum Horoscope
    {
        NoSet = 0,
        Unknow = NoSet,
        Unspecified = NoSet,
        Aries = 1,
        Taurus,
        Gemini,
        Cancer,
        Leo,
        Virgo,
        Libra,
        Scorpio,
        Sagittarius,
        Capricorn,
        Aquarius,
        Pisces,
    }

    /// <summary>
    /// The file kinds contacts are imported from (IImportContacts.Type).
    /// </summary>
    public enum ImportContactType
    {
        FetionXml,
        Csv,
        Vcard,
        OutLook,
    }
}
