namespace WpfReportMaker.Logic
{
    /// <summary>
    /// Страничный тип.
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// The spelling is used as is in ImageItem's portrait check, so renaming this member must
        /// update that comparison too.
        /// </summary>
        Portrate,
        Landscape
    }
}
