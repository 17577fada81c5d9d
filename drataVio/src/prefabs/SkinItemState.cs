namespace prefabs
{
    /// <summary>
    /// ACTIVE is in use, BOUGHT is owned but not in use, NOT_BOUGHT is not owned.
    /// </summary>
    public enum SkinItemState
    {
        ACTIVE,
        BOUGHT,
        NOT_BOUGHT
    }
}
