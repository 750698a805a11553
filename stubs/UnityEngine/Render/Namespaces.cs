// Stand-in for UnityEngine.U2D's SpriteAtlas and the namespaces the project only imports (UnityEngine.Timeline,
// UnityEngine.UIElements), written from the project's callers.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] private List<Sprite> m_Sprites = new List<Sprite>();

        public int spriteCount => m_Sprites.Count;
        public bool isVariant => false;
        public string tag => name;

        // Unity returns a clone of the packed sprite whose name carries "(Clone)".
        public Sprite GetSprite(string name)
        {
            foreach (var s in m_Sprites)
                if (s != null && s.name == name)
                {
                    var copy = s.CloneSprite();
                    copy.name = s.name + "(Clone)";
                    return copy;
                }
            return null;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = System.Math.Min(sprites.Length, m_Sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = m_Sprites[i] != null ? m_Sprites[i].CloneSprite() : null;
            return n;
        }

        public bool CanBindTo(Sprite sprite) => m_Sprites.Contains(sprite);
        internal void Add(Sprite s) => m_Sprites.Add(s);
    }
}

namespace UnityEngine.Timeline
{
    // Imported by the project, no members used.
    public static class TimelineNamespace { }
}

namespace UnityEngine.UIElements
{
    // Imported by the project, no members used; left empty so its names do not clash with UnityEngine.UI's.
    public static class UIElementsNamespace { }
}
