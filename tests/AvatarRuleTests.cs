/*
 * Drives the avatar code inside one process and checks two rules that saving an avatar depends on:
 * how tightly a camera capture is cropped around what is drawn, and where a selected part lands
 * under the avatar holder. Each test loads its own scene first, then builds or finds the objects
 * it needs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Rules saving an avatar rests on: the capture's crop and the placement of parts.</summary>
public class AvatarRuleTests
{
    [Fact]
    public void TheCaptureIsCroppedToWhatIsDrawnWithItsMargin()
    {
        InProcess.Load("Menu");
        var cam = new GameObject("Capture").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 2.56 shows 5.12 units top to bottom. If the capture is 512
        // pixels tall, like the uncropped image in AvatarTests, one unit is 100 pixels, the
        // sprite's own pixels per unit, so the sprite covers 100 by 60 pixels.
        cam.orthographicSize = 2.56f;
        var capture = cam.gameObject.AddComponent<CaptureCam>();
        var drawn = new GameObject("Drawn").AddComponent<SpriteRenderer>();
        drawn.sprite = Sprite.Create(new Texture2D(100, 60), new Rect(0, 0, 100, 60), new Vector2(0.5f, 0.5f), 100);
        var png = new Texture2D(2, 2);
        Assert.True(png.LoadImage(capture.Capture()));
        // The crop is 39 pixels wider and taller than the 100 by 60 sprite. The column checks
        // below put the sprite's left edge at pixel 20.
        Assert.Equal(139, png.width);
        Assert.Equal(99, png.height);
        Assert.Equal(Color.clear, png.GetPixel(10, 10));
        Assert.Equal(Color.clear, png.GetPixel(19, 49));
        Assert.Equal(Color.white, png.GetPixel(20, 49));
        Assert.Equal(Color.white, png.GetPixel(69, 20));
        Object.DestroyImmediate(cam.gameObject);
        Object.DestroyImmediate(drawn.gameObject);
    }

    [Fact]
    public void APartSitsAtItsHoldersNamedPositionWithItsOffsetScaleAndOrder()
    {
        InProcess.Load("AvatarsAndLevelsList");
        InProcess.Wait(0.1f);
        SceneManager.LoadScene("AvatarCreator");
        InProcess.Wait(0.1f);
        var creator = Object.FindObjectOfType<AvatarCreator>();
        // OnPartSelect takes a button rather than a part, so each part is wrapped in a fresh
        // button from the creator's own prefab.
        PartButton Button(AvatarPart part)
        {
            var b = Object.Instantiate(creator.partButtonPrefab).GetComponent<PartButton>();
            b.Part = part;
            return b;
        }
        // Instantiate makes a copy, so changing its offset and scale leaves the catalog's part
        // unchanged.
        var hat = Object.Instantiate(Avatars.Of(AvatarPartCategory.HAT)[0]);
        hat.offset = new Vector3(0.5f, 0.1f, 0);
        hat.scale = new Vector3(2, 2, 1);
        // The shape is chosen first because AvatarTests shows other parts are refused until a
        // shape is chosen.
        creator.OnPartSelect(Button(Avatars.Of(AvatarPartCategory.SHAPE)[2]));
        creator.OnPartSelect(Button(hat));
        var placed = creator.avatarPosition.Find("HatCap(Clone)");
        // The hat's offset of (0.5, 0.1) plus (0, 1.5) gives this value, so this shape holds hats
        // at (0, 1.5).
        Assert.Equal(new Vector3(0.5f, 1.6f, 0), placed.localPosition);
        Assert.Equal(new Vector3(2, 2, 1), placed.localScale);
        Assert.Equal(4, placed.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(Avatars.AvatarLayer, placed.gameObject.layer);
    }
}
