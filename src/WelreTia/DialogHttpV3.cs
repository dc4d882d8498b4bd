/*
 * A dialog type that adds nothing to DialogV3 beyond passing the conversation to its constructor.
 */
using Zenmevio.Client.Utils;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;

namespace WelreTia
{
    public class DialogHttpV3 : DialogV3
    {
        
        public DialogHttpV3(Conversation conv)
            : base(conv)
        {
            
        }

    }
}
