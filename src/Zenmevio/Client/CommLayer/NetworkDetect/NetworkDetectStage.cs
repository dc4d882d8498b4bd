/*
 * Network detection stages ordered by value, in steps of five from adapter to key port, with
 * Finished set apart at 99.
 */
namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 网络检测项
    /// </summary>
    public enum NetworkDetectStage
    {
        NetworkAdapter = 0,
        IPEndPoint = 1,              
        GateWay = 5,
        IeOffline = 10,

        HostFile = 15,

        DNS = 20,

        Proxy = 25,

        KeyPort = 30,

        Finished = 99
    }
}
