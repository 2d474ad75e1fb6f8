/*
 * xUnit tests that drive Unity UI components through a shared test host and then assert on their
 * state. Each test loads or registers a scene, looks objects up by name with Find, and moves time
 * or frames forward before checking. The tests cover the loading logo's alpha over time,
 * PolygonImage meshes built from sprite geometry, AwardItem icon swapping and copying, SelectMenu
 * tab switching, and ItemTopUser history rows.
 */
using Syrevia.QuaySo;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UiTests : GameTest
    {
        [Fact]
        public void LogoFadesOutThenBackIn()
        {
            Config.URL_MAIN_API = Config.URL_BLAZE_API;
            Host.LoadScene("Loading");
            CanvasGroup logo = Find<CanvasGroup>("Logo");
            // Alpha checkpoints: at most 0.6 at 0.5s, fully transparent by 1.1s, and above 0.4
            // again by 3.5s.
            Host.RunUntil(() => Time.time > 0.5f);
            Assert.InRange(logo.alpha, 0f, 0.6f);
            Until(() => Time.time > 1.1f);
            Assert.True(logo.alpha <= 0f);
            Until(() => Time.time > 3.5f);
            Assert.True(logo.alpha > 0.4f);
        }

        [Fact]
        public void PolygonImageTakesTheSpritesMesh()
        {
            Host.RegisterScene("Polygon", () =>
            {
                Image image = new GameObject("image").AddComponent<Image>();
                image.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
                // The triangle's vertices lie in the 100x100 sprite, so the apex at (50,100) maps
                // to uv (0.5, 1).
                image.sprite.OverrideGeometry(new[] { new Vector2(0, 0), new Vector2(50, 100), new Vector2(100, 0) }, new ushort[] { 0, 1, 2 });
                image.gameObject.AddComponent<PolygonImage>();
                Image quad = new GameObject("quad").AddComponent<Image>();
                // This sprite has no geometry override, so its mesh is expected to stay a
                // four-vertex quad.
                quad.sprite = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.zero);
                quad.gameObject.AddComponent<PolygonImage>();
            });
            Host.LoadScene("Polygon");
            Host.Frame();
            VertexHelper polygon = Host.Mesh(Find<Image>("image"));
            Assert.Equal(3, polygon.currentVertCount);
            UIVertex top = new UIVertex();
            // Vertex index 1 is the apex (50,100), which is checked against uv (0.5, 1, 0, 0).
            polygon.PopulateUIVertex(ref top, 1);
            Assert.Equal(new Vector4(0.5f, 1f, 0f, 0f), top.uv0);
            Assert.Equal(4, Host.Mesh(Find<Image>("quad")).currentVertCount);
        }

        [Fact]
        public void AwardItemShowsAndSwapsItsIcons()
        {
            Host.RegisterScene("Award", () => new GameObject("first").AddComponent<AwardItem>());
            Host.LoadScene("Award");
            AwardItem item = Find<AwardItem>("first");
            // The icon sprite must come from the 64x32 texture, since its width is asserted as 64.
            // The inactive icon shows until IsActive is set.
            item.SetInfo("Iphone", new Texture2D(64, 32), new Texture2D(16, 16), "7");
            Assert.Equal("Iphone", item.txtTitle.text);
            Assert.Equal(64, item.imgIcon.sprite.rect.width);
            Assert.False(item.imgIcon.gameObject.activeSelf);
            Assert.True(item.imgIcon_InActive.gameObject.activeSelf);
            item.IsActive = true;
            Assert.True(item.imgIcon.gameObject.activeSelf && item.imgActive.gameObject.activeSelf);
            Assert.False(item.imgIcon_InActive.gameObject.activeSelf);
            AwardItem copy = Object.Instantiate(item.gameObject).GetComponent<AwardItem>();
            // The title is cleared first, so the later "Iphone" check proves that SetInfo(item)
            // wrote it.
            copy.txtTitle.text = string.Empty;
            copy.SetInfo(item);
            Assert.Equal("Iphone", copy.txtTitle.text);
            Assert.Equal("7", copy.ID);
            // The copy is expected to reuse the source's sprite instance, not create a new sprite.
            Assert.Same(item.imgIcon.sprite, copy.imgIcon.sprite);
        }

        [Fact]
        public void TabMenuShowsOnePanelAndHighlightsItsLabel()
        {
            Host.RegisterScene("Tabs", () => new GameObject("menu").AddComponent<SelectMenu>());
            Host.LoadScene("Tabs");
            SelectMenu menu = Find<SelectMenu>("menu");
            // Selecting chienCong should show only the rank panel and highlight its label. The
            // other labels stay white.
            menu.chienCong();
            Assert.True(menu.rank.activeSelf);
            Assert.False(menu.personal.activeSelf || menu.history.activeSelf);
            Assert.Equal(Config.HIGHLIGHT_COLOR, menu.chiencong.color);
            Assert.Equal(Color.white, menu.canhan.color);
            menu.lichSu();
            Assert.True(menu.history.activeSelf && !menu.rank.activeSelf);
            Assert.Equal(Config.HIGHLIGHT_COLOR, menu.lichsu.color);
            Assert.Equal(Color.white, menu.chiencong.color);
        }

        [Fact]
        public void HistoryRowsNameTheGame()
        {
            Host.RegisterScene("Rows", () => new GameObject("row").AddComponent<ItemTopUser>());
            Host.LoadScene("Rows");
            ItemTopUser row = Find<ItemTopUser>("row");
            // The game code picks the table label: MPS_SLOT_FRUIT gives "TÂY DU", and any other
            // code gives "SLOT". The fourth argument fills txtThang.
            row.SetUpHistorySlot("t", "binh", "100", "900", false, "MPS_SLOT_FRUIT");
            Assert.Equal("900", row.txtThang.text);
            Assert.Equal("TÂY DU", row.txtBanChoi.text);
            row.SetUpHistorySlot("t", "binh", "100", "900", false, "MPS_OTHER");
            Assert.Equal("SLOT", row.txtBanChoi.text);
        }
    }
}
