namespace PriviRex.Basics
{
    /// <summary>
    /// Copies a source object into an existing destination.
    /// </summary>
    public interface IMapConverter<TSource, TDest>
    {
        void Convert(TSource source, TDest dest);
    }

    public static class Mapper
    {
        public static void MapViewModel<TSource, TDest, TConverter>(TSource source, TDest dest)
            where TConverter : IMapConverter<TSource, TDest>, new()
        {
            new TConverter().Convert(source, dest);
        }
    }

    /// <summary>
    /// An item chosen from a reference list.
    /// </summary>
    public class ReferenceItem
    {
    }

    public class DelegateCommand : Xamarin.Forms.Command
    {
        public DelegateCommand(System.Action execute) : base(execute)
        {
        }
    }
}
