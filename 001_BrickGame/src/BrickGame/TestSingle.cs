/*
 * An empty class built on the plain SingleInstance base, with no state or behaviour.
 */
using UniFramework.Utils;

namespace BrickGame
{
    public class TestSingle : SingleInstance<TestSingle>
    {
        public TestSingle()
        {

        }
    }
}
