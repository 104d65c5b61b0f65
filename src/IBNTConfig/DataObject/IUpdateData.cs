using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.DataObject
{
    /// <summary>
    /// Contract for objects that keep local copies of device values and refresh them from
    /// communication objects.
    /// </summary>
    interface IUpdateData
    {
        /// <summary>
        /// Update local data according ComObjects data
        /// </summary>
        void UpdateData(TCustomIBCommObj AComObj);

        /// <summary>
        /// Initialize local data
        /// </summary>
        void InitData();
    }
}
