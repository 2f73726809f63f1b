/*
 * Lists five metal categories, followed by a member named Null.
 */
namespace Gold_Ticker.Class
{
    public enum SpotKategorie { GOLD, SILBER, PLATIN, PALLADIUM, RHODIUM, Null };
}
