namespace ClipperLib
{
  using Exception = System.Exception;

  internal class ClipperException : Exception
  {
    public ClipperException(string description) : base(description){}
  }
}
