/*
 * Checks the two loading components, each built bare by host commands. LoadingScreen shows its
 * panel and drives a slider while scene 1 loads; LoadingMenu cycles an Image through sprites
 * registered under "loading/".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void LoadingScreen_shows_its_panel_fills_the_slider_and_loads_scene_1()
    {
        // Scene 1 holds only MenuRoot, so its arrival is seen by that object, and the loader
        // vanishes with the old scene.
        SceneRegistry.Register(1, "Menu", () => new GameObject("MenuRoot"));
        Do("new Loading", "new Loading/Panel", "active Loading/Panel off", "new Loading/Bar", "add Loading/Bar Slider",
           "add Loading LoadingScreen",
           "set Loading LoadingScreen.loadingScreenObj Loading/Panel",
           "set Loading LoadingScreen.slider Loading/Bar",
           "run 0.02");
        var values = new List<float>();
        // Records each slider value to see both partial progress and the final 1.
        Obj("Loading/Bar").GetComponent<Slider>().onValueChanged.AddListener(values.Add);

        Do("call Loading LoadingScreen.LoadScreen");
        Assert.True(Obj("Loading/Panel").activeSelf);

        Do("run 0.5");

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Obj("MenuRoot"));
        Assert.Null(Obj("Loading"));
        Assert.Contains(values, v => v > 0f && v < 1f);
        Assert.Equal(1f, values.Last());
    }

    [Fact]
    public void LoadingMenu_shows_each_sprite_for_animationSpeed_and_repeats_from_the_first_when_enabled()
    {
        foreach (var name in new[] { "a", "b", "c" })
        {
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            Resources.Register("loading/" + name, sprite);
        }
        Do("new Loader", "add Loader Image", "add Loader LoadingMenu",
           "set Loader LoadingMenu.image Loader",
           "set Loader LoadingMenu.sprites loading/a,loading/b,loading/c",
           "set Loader LoadingMenu.animationSpeed 0.1");
        var image = Obj("Loader").GetComponent<Image>();
        var shown = new List<string>();

        // The first sprite is up by 0.06 s; each later 0.1 s step moves one sprite on, wrapping
        // from c to a.
        foreach (var step in new[] { "run 0.06", "run 0.1", "run 0.1", "run 0.1" })
        {
            Do(step);
            shown.Add(image.sprite.name);
        }
        Assert.Equal(new[] { "a", "b", "c", "a" }, shown);

        // Disabling and enabling starts over from a, although b would be next.
        Do("run 0.1", "active Loader off", "run 0.02", "active Loader on", "run 0.02");
        Assert.Equal("a", image.sprite.name);
    }
}
