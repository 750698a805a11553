/*
 * Config row pairing an id and a name with an art resource path type.
 */
namespace BrickGame
{
    public class ArtResConfig
    {
        public int id;
        
        public string name;

        public ArtResourceType res_path_type;
    }
}
