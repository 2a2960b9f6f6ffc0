/*
 * Pairs a value with the Source it came from.
 */
namespace WodlogWpfGui.Models.Structs
{
    public struct ValueSourcePair<T>
    {
        public T Value { get; set; }
        public WodlogLibrary.Source Source { get; set; }
        
        /// <summary>
        /// Calling this() zero-initialises the struct before its auto-properties are assigned.
        /// </summary>
        public ValueSourcePair(T value, WodlogLibrary.Source source)
            : this()
        {
            Value = value;
            Source = source;
        }
    }
}
