namespace Welretix.ElementData 
{ 
    public enum eOperationMode
    {
        UNDEFINED,
        VIEWER,
        STANDARD,
        DALVOLIO,
        LITE,
        PLUS
    }
}
