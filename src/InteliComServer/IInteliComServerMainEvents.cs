namespace InteliComServer
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    #region IInteliComServerMainEvents
    
    /// <summary>
    /// InteliComServer.IInteliComServerMainEvents
    /// </summary>
    [ComImport()]
    [System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("AEBE5F84-A669-440D-AD4F-4F144ED62831")]
    [TypeIdentifierAttribute()]
    public interface IInteliComServerMainEvents
    {
        /// <summary>
        /// Specifies the eAfterOpenConnection event.
        /// </summary>
        [DispId(202)]
        void OnOpenConnection([In()] int AResult);

        /// <summary>
        /// Specifies the eAfterReadCommObjResult event.
        /// </summary>
        [DispId(203)]
        void OnReadCommObjResult([In()] int AResult);

        /// <summary>
        /// Specifies the eAfterCloseConnection event.
        /// </summary>
        [DispId(201)]
        void OnCloseConnection([In()] int AResult);

        /// <summary>
        /// Specifies the eAfterConnectionState event.
        /// </summary>
        [DispId(204)]
        void OnConnectionState([In()] int AResult);

        /// <summary>
        /// Specifies the eAfterSumEvent event.
        /// </summary>
        [DispId(205)]
        void OnSumEvent(
                [In()] int AKind, 
                [In()] int AResult, 
                [In(), MarshalAs(UnmanagedType.Struct)] object AData, 
                [In()] int ACount);

        /// <summary>
        /// Specifies the eAfterReadConfigResult event.
        /// </summary>
        [DispId(206)]
        void OnReadConfigResult(
                [In()] int AResult, 
                [In(), MarshalAs(UnmanagedType.Struct)] object AData, 
                [In()] int ACount);

        /// <summary>
        /// Specifies the eAfterWriteCommObjResult event.
        /// </summary>
        [DispId(207)]
        void OnWriteCommObjResult([In()] int AResult);
    }
    
    #endregion  // IInteliComServerMainEvents
}
