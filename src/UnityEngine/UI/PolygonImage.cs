/*
 * Reshapes a Simple Image's quad into its sprite's polygon mesh, so the Image draws only the
 * sprite's outline shape instead of a full rectangle. Each sprite vertex is normalised against the
 * sprite bounds and then placed inside the quad's rectangle.
 */
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/PolygonImage", 16)]
    [RequireComponent(typeof(Image))]
    public class PolygonImage : BaseMeshEffect
    {
        protected PolygonImage()
        { }

        public override void ModifyMesh(VertexHelper vh)
        {
            Image image = GetComponent<Image>();
            if (image.type != Image.Type.Simple)
                return;

            Sprite sprite = image.overrideSprite;
            // A plain rectangular sprite has 6 triangle indices (two triangles), so it keeps the
            // default quad.
            if (sprite == null || sprite.triangles.Length == 6)   // not polygon, no need change
                return;

            // Vertex 0 of the default quad is taken as the bottom-left corner and vertex 2 as the
            // top-right corner, which is why exactly four vertices are required.
            if (vh.currentVertCount != 4)
                return;

            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, 0);
            Vector2 BL = vertex.position;
            vh.PopulateUIVertex(ref vertex, 2);
            Vector2 TR = vertex.position;

            int count = sprite.vertices.Length;
            System.Collections.Generic.List<UIVertex> vbo = new System.Collections.Generic.List<UIVertex>(count);

            Vector2 pivot = sprite.bounds.center;
            Vector2 ratio = new Vector2(1 / sprite.bounds.size.x, 1 / sprite.bounds.size.y);
            for (int i = 0; i < count; ++i)
            {
                vertex = new UIVertex();
                // The bounds centre maps to 0.5; for example, with centre (0,0) and size (2,4),
                // vertex (1,-2) gives (1, 0), the right edge at the bottom of the rect.
                float x = (sprite.vertices[i].x - pivot.x) * ratio.x + 0.5f;
                float y = (sprite.vertices[i].y - pivot.y) * ratio.y + 0.5f;
                vertex.position = new Vector2(Mathf.Lerp(BL.x, TR.x, x), Mathf.Lerp(BL.y, TR.y, y));
                vertex.color = image.color;
                // The colour comes from the Image and the UVs come straight from the sprite, so
                // the texture mapping is unchanged.
                vertex.uv0 = sprite.uv[i];
                vbo.Add(vertex);
            }

            count = sprite.triangles.Length;
            System.Collections.Generic.List<int> triangles = new System.Collections.Generic.List<int>(count);
            for (int i = 0; i < count; ++i)
                triangles.Add(sprite.triangles[i]);

            // The quad is cleared before the polygon stream is added; the sprite's triangle
            // indices refer to the vertex order built above.
            vh.Clear();
            vh.AddUIVertexStream(vbo, triangles);
        }
    }
}
