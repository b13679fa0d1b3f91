/*
 * Abstract handles for work that finishes later: poll IsDone, block with Wait, then read Result.
 */
namespace SelmeVex
{
    public abstract class Future
    {
        public abstract bool IsDone { get; }

        public abstract void Wait();
    }
    public abstract class Future<T> : Future
    {
        protected T m_Result = default(T);

        public abstract T Result { get; }
    }
}
