namespace RedemptionCommon
{
    /// <summary>
    /// MAPI property tags used as keys of Fields.
    /// </summary>
    public static class Names
    {
        public const int PR_ATTACHMENT_CONTACTPHOTO = 0x7FFF000B;
        public const int PR_ATTACHMENT_LINKID = 0x7FFA0003;
        public const int PR_ATTACH_CONTENT_ID = 0x3712001F;
        public const int PR_MESSAGE_FLAGS = 0x0E070003;
    }
}
