namespace CYDAVIK
{
    /// <summary>
    /// An immutable pair read as First and Second. Code in the CYDAVIK namespaces finds it before
    /// System.Tuple.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public T1 First { get; private set; }

        public T2 Second { get; private set; }

        public Tuple(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}
