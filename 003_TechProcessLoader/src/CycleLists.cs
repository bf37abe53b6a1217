/*
 * Declares two empty classes, each with only a parameterless constructor and no fields or state.
 */
using Additionals;

namespace TechProcessLoader
{
    public class CycleGroupList
    {
        public CycleGroupList()
        {
        }
    }

    public class SubsystemList
    {
        public SubsystemList()
        {

        }
    }
}
