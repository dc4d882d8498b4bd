/*
 * Holds a FormDirection value that is set once in the constructor and exposed through a read-only
 * property.
 */
namespace Zenmevio.Client.Pc.BizControls
{
    public class FormDirectionClass
    {
        FormDirection _direct;

        public FormDirection FormDirection
        {
            get { return _direct; }
        }

        public FormDirectionClass(FormDirection direction)
        {
            _direct = direction;
        }
    }
}
