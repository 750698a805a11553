/*
 * Config row for a tool: type, name and description ids, place order, condition and effect
 * combination ids, free use amount, UI control settings, shop config id and a temp switch.
 */
namespace BrickGame
{
    public class ToolConfig
    {
        public int id;
        public string name;
        public int tool_type;
        public int tool_name;
        public int tool_desc;
        public int place_order;
        public int ConditionCombine_ID;
        public int EffectCombine_ID;
        public int free_useAmount;
        public int ui_control_type;
        public int ui_control_value;
        public int shopConfig_id;
        public bool temp_switch;
    }
}
