/*
 * Two fixed, ordered lists: the selectable game languages with AutoDetect first, and the site
 * publishers.
 */
using System.Collections.Generic;

public static class PublisherAndLanguageExternsions
{
    /// <summary>
    /// Public, static and not readonly, so any code can change these lists for the whole program.
    /// </summary>
    public static List<GameLanguage> ListLanguages = new List<GameLanguage>()
    {
        GameLanguage.AutoDetect,
        GameLanguage.English,
        GameLanguage.French,
        GameLanguage.German,
        GameLanguage.Spanish,
        GameLanguage.Dutch,
        GameLanguage.Italian,
        GameLanguage.Portuguese
    };

    public static List<Publisher> SitePublishers = new List<Publisher>()
    {
        Publisher.GarriTix,
        Publisher.BigFish,
        Publisher.GameHouse,
        Publisher.SAD,
        Publisher.IWIN,
        Publisher.Alawar,
        Publisher.Immanitas,
        Publisher.Wildtangent,
        Publisher.Intenium
    };
}
