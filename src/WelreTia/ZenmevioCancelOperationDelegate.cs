/*
 * Cancel callback that takes a single realCancelled flag.
 */
using WelreTia;

namespace WelreTia
{
    public delegate void ZenmevioCancelOperationDelegate(bool realCancelled);
}
