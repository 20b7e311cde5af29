namespace TroveToolbox
{
    /// <summary>
    /// MLSTabControl keeps a list of these and calls no member.
    /// </summary>
    class TabCategory
    {
    }
}
