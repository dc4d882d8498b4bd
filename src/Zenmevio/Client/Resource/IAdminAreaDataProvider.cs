/*
 * Gives callers two get-only administrative area trees; implementing classes decide how each tree
 * is produced.
 */
using System.Windows.Forms;

namespace Zenmevio.Client.Resource
{
    public interface IAdminAreaDataProvider
    {
        AdministrativeAreaTree Tree
        {
            get;
        }

        AdministrativeAreaTree ChinaWeatherTree
        {
            get;
        }
    }
}
