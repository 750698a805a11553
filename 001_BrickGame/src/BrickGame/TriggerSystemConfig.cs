/*
 * Config row for a trigger: type, condition, count and a group of strings.
 */
namespace BrickGame
{
    public class TriggerSystemConfig
    {
        public int id;
        public int trigger_type;
        public int trigger_condition;
        public int trigger_count;
        public string[] trigger_group;
    }
}
