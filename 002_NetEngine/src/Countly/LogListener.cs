/*
 * Declares a single-method interface that receives log text as a plain string.
 */
namespace Countly
{
    public interface LogListener
    {
        void log(string logText);
    }
}
