/*
 * Checks the shared helpers: ExClass extensions on numbers, collections and GameObjects, the
 * percent checks, the int_ and float_ wrappers, Base64 string helpers, UI number formatting,
 * colour parsing and EncryptHelper's AES round trip. Each test calls helpers and compares their
 * results, sampling the random ones hundreds of times to check ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalEnum;
using StringEX;
using UnityEngine;
using Xunit;

public class UtilityTests : EngineTest
{
    [Fact]
    public void J30_ExClass_helpers_do_what_their_names_say()
    {
        var calls = new List<int>();
        3.For(calls.Add);
        3.ReverseFor(calls.Add);
        // For counts up from 0 to one below the number and ReverseFor counts down from the number
        // to 0, so 3 gives 0,1,2 then 3,2,1,0.
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0 }, calls);
        // The int Random has an exclusive upper bound, so 5 gives 0 to 4; the float form stays
        // between the two given values.
        Assert.All(Enumerable.Range(0, 200), _ => Assert.InRange(5.Random(), 0, 4));
        Assert.All(Enumerable.Range(0, 200), _ => Assert.InRange(2f.Random(1f), 1f, 2f));
        Assert.InRange(new[] { 7, 8 }.Random(), 7, 8);
        // Sorting the shuffled result gives back the same elements.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 3, 1, 2 }.Shuffle().OrderBy(x => x));

        var parent = new GameObject("parent(Clone)");
        new GameObject("a").transform.SetParent(parent.transform);
        new GameObject("b").transform.SetParent(parent.transform);
        // Clear removes every child and returns the transform; NameWithoutClone drops the (Clone)
        // suffix.
        Assert.Equal(0, parent.transform.Clear().childCount);
        Assert.Equal("parent", parent.NameWithoutClone());
        // Parts first returns what GetComponent gives, which here is no component.
        Assert.Same(parent.GetComponent<ObjectPart>(), parent.Parts());
        var part = parent.AddComponent<ObjectPart>();
        Assert.Null(parent.Parts()); // the first lookup is cached, a null one too

        var first = parent.GetOrAddComponent<WaterEf>();
        Assert.Same(first, parent.GetOrAddComponent<WaterEf>());
        var second = parent.AddOrReplaceComponent<WaterEf>();
        Engine.Step();
        // AddOrReplaceComponent destroys the old component, which compares as false after a frame,
        // and GetComponent finds the new one.
        Assert.False(first);
        Assert.Same(second, parent.GetComponent<WaterEf>());
        parent.SetActiveNonDub(false);
        Assert.False(parent.activeSelf);

        var objects = new UnityEngine.Object[] { parent, part };
        objects.ClearThenNull();
        // ClearThenNull sets every slot to null; the cast to object checks real null, not Unity's
        // destroyed-object equality.
        Assert.All(objects, o => Assert.Null((object)o));
        Assert.Equal(new[] { 2, 3, 3 }, new[] { 1, 2, 3, 3 }.MyIntersect(new HashSet<int> { 2, 3 }));
        // With a HashSet duplicates in the source are kept; with an array they are dropped.
        Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3, 3 }.MyIntersect(new[] { 3, 2 }));
        Assert.Equal("effect/Util/snow_weather", ParticleHelper.EFFECT.snow_weather.GetEnumDescription());
        Assert.Equal("IDLE", CHARACTER_ACTION.IDLE.GetEnumDescription());
    }

    [Fact]
    public void Percent_checks_pass_at_the_bounds_as_their_comments_say()
    {
        // Every sample of a 99 chance and of 100.CheckPercent passes, and -1 never does; a 0
        // chance passes sometimes for IsPercentPass and fails sometimes for CheckPercent.
        Assert.All(Enumerable.Range(0, 300), _ => Assert.True(99.IsPercentPass(100)));
        Assert.All(Enumerable.Range(0, 300), _ => Assert.True(100.CheckPercent()));
        Assert.All(Enumerable.Range(0, 300), _ => Assert.False((-1).IsPercentPass(100)));
        Assert.Contains(true, Enumerable.Range(0, 2000).Select(_ => 0.IsPercentPass(100)));
        Assert.Contains(false, Enumerable.Range(0, 2000).Select(_ => 0.CheckPercent()));
        // RandomMeFrom0 can return the number itself; RandomBetweenMeFrom0 stops one below it.
        Assert.All(Enumerable.Range(0, 300), _ => Assert.InRange(3.RandomMeFrom0(), 0, 3));
        Assert.All(Enumerable.Range(0, 300), _ => Assert.InRange(3.RandomBetweenMeFrom0(), 0, 2));
    }

    [Fact]
    public void J30_hidden_numbers_strings_texts_and_colours()
    {
        int_ i = 42;
        float_ f = 1.5f;
        Assert.Equal(42, (int)i);
        Assert.Equal(1.5f, (float)f, 3);
        Assert.True(i.Equals(42));
        Assert.Equal("42", i.ToString());
        i.value = 7;
        Assert.Equal(7, (int)i);
        // Setting value changes what the cast reads, and equality holds against both an int and a
        // boxed int_ of the same value.
        Assert.True(i.Equals((object)(int_)7));
        Assert.Contains((float_)1.5f, new List<float_> { f });

        Assert.Equal("a☆b", "a☆b".Encode_B64().Decode_B64());
        Assert.Equal("YQ==", "a".Encode_B64());
        // Input that is not Base64 throws instead of returning a value.
        Assert.Throws<FormatException>(() => "%%".Decode_B64());

        Assert.Equal("★★★", DefineUI.Star(3));
        // Small values print with thousands separators, larger ones in K and millions in M,
        // truncated: 2,500,000 becomes 2M and 12,345 becomes 12K.
        Assert.Equal("5,000/9,000", DefineUI.HPSPTextCal(5000, 9000));
        Assert.Equal("150K/200K", DefineUI.HPSPTextCal(150000, 200000));
        Assert.Equal("2M/3M", DefineUI.HPSPTextCal(2500000, 3000000));
        Assert.Equal("150K", DefineUI.LeftHPSPTextCal(150000f));
        Assert.Equal("12K", DefineUI.DamageTextCal(12345f));
        Assert.Equal("3M", DefineUI.DamageTextCal(3000000f));
        Assert.Equal(LANGUAGE.ENG, Define.CURRENT_LANG);
        // Six hours in seconds, 21600.
        Assert.Equal(6 * 3600, Define.friendTimerSec);

        Add<WindowsManager>();
        Func<Color> red = () => ColorDefine.RED_C; // its fields are made on first use, which needs the WindowsManager
        Assert.Equal(new Color(1, 18 / 255f, 18 / 255f), red());
        // hexToColor reads 0xRRGGBBAA, so the last pair gives alpha 0x80 out of 255.
        Assert.Equal(new Color(1, 1, 1, 0x80 / 255f), MonoSingleton<WindowsManager>.Instance.hexToColor("0xFFFFFF80"));
    }

    [Fact]
    public void J30_EncryptHelper_round_trips_and_gives_empty_for_what_it_cannot_read()
    {
        var helper = Singleton<EncryptHelper>.Instance;
        var secret = helper.EncryptAesBase64("{\"score\":12}");
        Assert.NotEqual("{\"score\":12}", secret);
        Assert.Equal("{\"score\":12}", helper.DecryptAesBase64(secret));
        // Text that is not Base64 and a 16-byte block of zeros both come back as an empty string,
        // as does encrypting null.
        Assert.Equal(string.Empty, helper.DecryptAesBase64("not base64!"));
        Assert.Equal(string.Empty, helper.DecryptAesBase64(Convert.ToBase64String(new byte[16])));
        Assert.Equal(string.Empty, helper.EncryptAesBase64(null));
    }
}
