using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SalonTests : Game
{
    static readonly string[] PhotoPage = { "scene Salon", "wait 2", "drag 800,30 200,30 0.4", "wait 1.5" };

    TouchHandler Touch => host.Find("TouchHandler").GetComponent<TouchHandler>();

    static float Turn(GameObject g) => (g.transform.eulerAngles.z + 180) % 360 - 180;

    [Fact]
    public void ThePhotoBoothSavesThePhotoAndATapPutsItAway()
    {
        Do(PhotoPage);
        Do("tap Camera", "wait 0.3", "tap Camera", "wait 4");
        Assert.Single(host.Lines, l => l.Contains("sound: camera_action"));
        Assert.Contains(host.Lines.SkipWhile(l => !l.Contains("plays photo_faces")), l => l.Contains("plays idle"));
        Assert.True(Logged("Character Screenshot Taken {name=Anton, background=PhotoBoothBg1}"));
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery"), "*.png"));
        Assert.True(Logged("photobooth_photo plays photo_slide"));
        Assert.True(Touch.disableTouch);
        Assert.Null(host.Find("SelectCharacterButton"));

        Do("tap 512,400", "wait 3");
        Assert.True(Logged("photobooth_photo plays photo_idle"));
        Assert.False(Touch.disableTouch);
        Assert.NotNull(host.Find("SelectCharacterButton"));
    }

    [Fact]
    public void TheWallpaperRollsToTheNextBackdropIgnoringTapsWhileItRolls()
    {
        Do(PhotoPage);
        Assert.Null(host.Find("Webcam"));
        var wall = host.Find("PhotoBoothWallpaper").GetComponent<Renderer>().material;
        for (int i = 2; i <= 7; i++)
        {
            Do("tap Wallpaper", "wait 0.5", "tap Wallpaper", "wait 2");
            string name = "PhotoBoothBg" + (i > 6 ? 1 : i);
            Assert.Equal(name, SharedGameState.Instance.currentBackgroundName);
            Assert.Equal(name, wall.mainTexture.name);
        }
        Assert.Equal(12, host.Lines.Count(l => l.Contains("AnimatedWallpaper plays wallpaper_up")));
    }

    [Fact]
    public void TheClockShowsTheTimeAndTheStreetTakesTheColourOfTheHour()
    {
        var before = DateTime.Now;
        Do("scene Salon", "wait 1.5");
        var after = DateTime.Now;
        var clock = host.Find("Clock").GetComponent<Clock>();
        bool Near(GameObject arm, float angle, float low, float high)
        {
            float d = (arm.transform.eulerAngles.z - angle + 540) % 360 - 180;
            return d >= low && d <= high;
        }
        // a minute or an hour may turn during the run: the clock shows the time before it or after it
        bool Shows(DateTime now) => Near(clock.hoursArm, (now.Hour % 12 + now.Minute / 60f) * 30, -0.6f, 0.6f)
            && Near(clock.minutesArm, now.Minute * 6, -6.1f, 0.1f)
            && new[] { "OutdoorWalls", "OutsideObjects", "OutsideSign" }.All(part =>
                ((Color32)clock.colors[now.Hour / 3]).Equals((Color32)host.Find(part).GetComponent<Renderer>().material.color));
        Assert.True(Shows(before) || Shows(after));
    }

    [Fact]
    public void TheCustomerFollowsTheFingerAndTurnsAwayUnderTheDryerWhoseSoundFades()
    {
        Do("scene Salon", "wait 4.5");
        Assert.True(Logged("sound: customer_enters"));
        Assert.True(Logged("sound: anton_enter"));
        Assert.True(Logged("plays blink"));
        Assert.True(Logged("plays idle1"));
        GameObject head = host.Find("head"), eye = host.Find("l_eyeball");
        var rest = host.ScreenPoint(eye).Value;

        Do("down 200,600", "wait 1");
        var look = host.ScreenPoint(eye).Value - rest;
        Assert.True(look.x < -5 && look.y > 2, "eyes toward the finger: " + look);
        Assert.True(Turn(head) > 0.5f);

        Do("up", "wait 1", "drag 300,30 700,30 0.2", "wait 1.5", "tap Blowdryer", "down 200,600", "wait 1");
        look = host.ScreenPoint(eye).Value - rest;
        Assert.True(look.x > 0, "eyes away from the finger: " + look);
        Assert.True(Turn(head) < -0.5f);
        Assert.True(Logged("plays blowdry"));
        var dryer = host.Find("Sounds").GetComponent<ToolSounds>().blowDry;
        Assert.True(dryer.isPlaying);

        Do("up");
        Assert.True(dryer.isPlaying);
        Do("wait 0.5");
        Assert.False(dryer.isPlaying);
    }

    [Fact]
    public void TheSaveButtonWritesTheHairThatLoadsBackAsTheSame()
    {
        Do("scene Salon", "wait 2", "tap Scissors", "drag 650,700 650,380 0.5", "wait 1", "click Save");
        var saved = Holder.hairs.Select(h => (h.name, h.length, h.curlFactor)).ToArray();
        string file = Path.Combine(Engine.ResourcesFolder, "HairCuts", "saved.bytes");
        File.Copy(Path.Combine(Application.persistentDataPath, "hair.txt"), file, true);
        try
        {
            SharedGameState.Instance.currentHaircut = "saved";
            Do("scene Salon", "wait 1");
        }
        finally { File.Delete(file); }
        Assert.Equal(saved, Holder.hairs.Select(h => (h.name, h.length, h.curlFactor)));
    }

    [Fact]
    public void TheTestScenesLoadTheSalonOrStartScreenAndATappedPhotoTurns()
    {
        Do("scene TestLoad", "wait 4.9");
        Assert.Equal("TestLoad", SceneManager.GetActiveScene().name);
        Do("wait 1");
        Assert.Equal("Salon", SceneManager.GetActiveScene().name);
        Assert.Equal("Mac(Clone)", Holder.character.name);
        Do("scene TestLoadStart", "wait 6");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);

        Do("scene CharacterSelection", "wait 1", "drag 300,384 700,384 0.2", "wait 2", "drag 300,384 700,384 0.2", "wait 2", "drag 700,384 300,384 0.2", "wait 2");
        var photo = host.Find("Selection2");
        Assert.InRange(host.ScreenPoint(photo).Value.x, 500, 524);
        Do("tap 512,384", "wait 0.5");
        Assert.NotEqual(0, Turn(photo), 0);
        Do("wait 1");
        Assert.Equal("CharacterInstanceTest", SceneManager.GetActiveScene().name);
    }
}
