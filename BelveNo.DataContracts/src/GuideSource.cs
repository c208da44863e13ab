namespace BelveNo.DataContracts
{
    public enum GuideSource
    {
        Other = 0,
        XmlTv = 1,
        Dvb = 2
    }
}
