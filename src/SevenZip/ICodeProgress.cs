namespace SevenZip
{
    /// <summary>
    /// Progress sink for long compress or decompress calls; either size may be -1 when not known.
    /// </summary>
    public interface ICodeProgress
    {
        /// <summary>
        /// Callback progress function.
        /// </summary>
        /// <param name="inSize">
        /// Processed input size. -1 if unknown.
        /// </param>
        /// <param name="outSize">
        /// Processed output size. -1 if unknown.
        /// </param>
        void SetProgress(long inSize, long outSize);
    };
}
