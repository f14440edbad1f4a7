// Stand-in for the IAppServer interface of the MIDAS type library (the DataSnap application
// server interface), which no package registry serves. It holds only the seven members that
// KEd3crol implements, with the signatures KEd3crol writes.
namespace Midas
{
    /// <summary>
    /// Data calls of a MIDAS application server: read, update and query providers.
    /// </summary>
    public interface IAppServer
    {
        /// <summary>
        /// Applies a delta packet to a provider.
        /// </summary>
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <summary>
        /// Reads records from a provider.
        /// </summary>
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        /// <summary>
        /// Sends a custom request to a provider.
        /// </summary>
        object AS_DataRequest(string ProviderName, object Data);

        /// <summary>
        /// Lists the providers of the server.
        /// </summary>
        object AS_GetProviderNames();

        /// <summary>
        /// Reads the parameters of a provider.
        /// </summary>
        object AS_GetParams(string ProviderName, ref object OwnerData);

        /// <summary>
        /// Asks a provider for data of one row.
        /// </summary>
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        /// <summary>
        /// Runs a command on a provider.
        /// </summary>
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
