namespace SYNEVO
{
    /// <summary>
    /// Selects EncodeToPNG or EncodeToJPG and the MIME type of an upload.
    /// </summary>
    public enum ImageEncoding
    {
        PNG,
        JPG
    }
}
