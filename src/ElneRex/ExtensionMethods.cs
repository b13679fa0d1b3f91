using System.Text;

namespace ElneRex
{
    /// <summary>
    /// Small helpers shared by the ElneRex layer.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Empties the builder so it can be reused without a new allocation.
        /// </summary>
        /// <returns>The same builder, now empty.</returns>
        public static StringBuilder Clear(this StringBuilder builder)
        {
            builder.Length = 0;
            return builder;
        }
    }
}
