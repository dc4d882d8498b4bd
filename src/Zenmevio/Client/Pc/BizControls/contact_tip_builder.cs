/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
namespace Zenmevio.Client.Pc.BizControls
{
    public class contact_tip_builder
    {
        public contact_tip_builder()
        {

        }
    }
}
