using System.IO;

namespace SevenZip
{
    /// <summary>
    /// Provides the fields that represent coding parameters
    /// </summary>
    public interface ISetCoderProperties
    {
        /// <summary>
        /// propIDs and properties are matched by index, so both arrays must be the same length and
        /// in the same order.
        /// </summary>
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    }

    /// <summary>
    /// Provides the fields that specify coding properties
    /// </summary>
    public interface IWriteCoderProperties
    {
        /// <summary>
        /// Writes the coder's settings to the stream so a decoder can read them back through
        /// SetDecoderProperties.
        /// </summary>
        void WriteCoderProperties(Stream outStream);
    }

    /// <summary>
    /// Provides the fields that decoding properties
    /// </summary>
    public interface ISetDecoderProperties
    {
        /// <summary>
        /// Takes the property bytes written by WriteCoderProperties; it must be called before
        /// decoding.
        /// </summary>
        void SetDecoderProperties(byte[] properties);
    }
}
