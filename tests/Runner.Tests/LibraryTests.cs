/*
 * Unit-checks the game's standalone helpers: map templates parsed from JSON, the difficulty index
 * list, money and time formatting, quicksort, vector math, the object pool, transform extensions,
 * resource loading, mesh inversion and UI mask materials. Most tests build their input inline and
 * compare it with hand-worked values. Tests that touch scene objects first call EngineLoop.Reset,
 * so objects from earlier tests are gone. They advance frames with EngineLoop.Step when the code
 * under test acts on its first frame or destroys objects later. Formatters that read the current
 * culture are checked with that culture set to invariant, so the grouping and decimal characters
 * are fixed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RunnerTests;

// src/Assert.cs is a global soft Assert; these tests need xunit's.
using Assert = Xunit.Assert;

public class LibraryTests
{
    /// <summary>
    /// Builds a 5-row, 8-column template with two sparse cells, (0,6) holding "r" and (2,1) holding
    /// "d". The extra text is spliced in before Content, so it must be empty or begin with a comma;
    /// tests use it to add or leave out the optional Min_Difficult and Max_Difficult keys.
    /// </summary>
    static MapData Map(string extra) => new MapData(new JSONObject("{\"Mapname\":\"m\",\"symbol\":\"A\",\"MapRow\":5,\"MapCol\":8" + extra
        + ",\"Content\":[{\"row\":0,\"col\":6,\"value\":\"r\"},{\"row\":2,\"col\":1,\"value\":\"d\"}]}"));

    /// <summary>
    /// Both rows read the same cells. The second row shows that both difficulty bounds read as 0
    /// when their keys are absent.
    /// </summary>
    [Theory]
    [InlineData(",\"Min_Difficult\":2,\"Max_Difficult\":7", 2f, 7f)]
    [InlineData("", 0f, 0f)]
    public void MapData_ReadsSparseCellsAndOptionalDifficulty(string extra, float min, float max)
    {
        var map = Map(extra);
        Assert.Equal(2, map.CellArray.Length); // sized from the content, not 5 x 8
        Assert.Equal("d", map.GetCell(2, 1).Value);
        // (1,2) lies inside the 5 x 8 grid but has no entry, so GetCell returns null rather than
        // an empty cell. Row and column order matters here, since the swapped position (2,1) holds
        // "d".
        Assert.Null(map.GetCell(1, 2));
        // The header fields are compared as one tuple, so a failure shows every value at once.
        Assert.Equal((5, 8, "A", "m", min, max), (map.MapRow, map.MapCol, map.SymbolMap, map.MapName, map.MinDifficult, map.MaxDifficult));
    }

    [Fact]
    public void MapData_RoundTripThroughTextKeepsCellsAndHeader()
    {
        var map = Map(",\"Min_Difficult\":2,\"Max_Difficult\":7");
        // Serialises to text and parses it back, so the test covers both ToJsonObject and the
        // JSONObject parser.
        var back = new MapData(new JSONObject(map.ToJsonObject().ToString()));
        // Cells are compared as ordered (Row, Col, Value) sequences, so the round trip must also
        // keep the content order.
        Assert.Equal(map.CellArray.Select(c => (c.Row, c.Col, c.Value)), back.CellArray.Select(c => (c.Row, c.Col, c.Value)));
        Assert.Equal("r", back.GetCell(0, 6).Value);
        Assert.Equal((5, 8, "A", "m", 2f, 7f), (back.MapRow, back.MapCol, back.SymbolMap, back.MapName, back.MinDifficult, back.MaxDifficult));
    }

    [Fact]
    public void ListMapDifficult_KeepsDistinctIndicesAndPicksOnlyThem()
    {
        var list = new ListMapDifficult();
        // Adding 3 a second time is ignored. The list keeps the order of first insertion and holds
        // no duplicates.
        list.AddMap(3); list.AddMap(5); list.AddMap(3);
        Assert.Equal(new[] { 3, 5 }, list.indexMap);
        Assert.Equal(2, list.SizeMap);
        // 100 draws from two entries miss one of them with a chance of only 2 x 0.5^100. So both 3
        // and 5 appear and nothing else does, which shows RandomMap returns the stored index
        // values rather than positions 0 and 1.
        Assert.Equal(new[] { 3, 5 }, Enumerable.Range(0, 100).Select(_ => list.RandomMap()).Distinct().OrderBy(i => i));
    }

    /// <summary>
    /// Without isK the unit follows the digit count. Up to six digits get comma grouping, and each
    /// three further digits move to the next of M, B, T, P and E, shown with two rounded decimals;
    /// 2,345,678,901 has ten digits, so 2.3456... gives $2.35B. With isK, whole thousands are shown
    /// with the remainder cut off (45,600 gives $45K), and seven digits give whole millions
    /// (2,345,678 gives $2M).
    /// </summary>
    [Theory]
    [InlineData(0L, false, "$0")]
    [InlineData(999999L, false, "$999,999")]
    [InlineData(1000000L, false, "$1.00M")]
    [InlineData(2345678901L, false, "$2.35B")]
    [InlineData(1000000000000L, false, "$1.00T")]
    [InlineData(1000000000000000L, false, "$1.00P")]
    [InlineData(1234567890123456789L, false, "$1.23E")]
    [InlineData(999L, true, "$999")]
    [InlineData(45600L, true, "$45K")]
    [InlineData(2345678L, true, "$2M")]
    public void ShowGold_PicksUnitByDigitCount(long gold, bool isK, string shown)
    {
        // The formatter reads the current culture, so it is pinned to invariant to make "," the
        // group separator and "." the decimal point.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(shown, SupportPokerUtility.ShowGold(gold, isK));
    }

    [Fact]
    public void SupportPokerUtility_OtherFormatsAndHelpers()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("1,234,567", SupportPokerUtility.GoldShowComma(1234567));
        Assert.Equal(1200, SupportPokerUtility.getBuyInByStakeMin(1234, 500));
        var list = Enumerable.Range(0, 20).ToList();
        SupportPokerUtility.Shuffle(list);
        // A shuffle of 20 items returns the identity order with a chance of 1 in 20!, so this
        // check does not fail in practice. The next check proves the result is a permutation of
        // the input.
        Assert.NotEqual(Enumerable.Range(0, 20), list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
    }

    [Fact]
    public void Converter_ShortenNameCutsOnlyLongNames()
    {
        // The result is at most the limit in length, ending in "..." when cut. The 15-character
        // name keeps 9 characters plus "...", which is 12 in all, implying a default limit of 12.
        // With limit 5, "ab" plus "..." fills exactly 5.
        Assert.Equal("twelve_chars", Converter.ShortenName("twelve_chars"));
        Assert.Equal("fifteen_c...", Converter.ShortenName("fifteen_chars__"));
        Assert.Equal("ab...", Converter.ShortenName("abcdefgh", 5));
    }

    /// <summary>
    /// Groups thousands with dots even under the invariant culture set by earlier tests. The minus
    /// sign stays in front of the first group.
    /// </summary>
    [Theory]
    [InlineData(0L, "0")]
    [InlineData(1005000L, "1.005.000")]
    [InlineData(-1234L, "-1.234")]
    public void Converter_GoldToStringGroupsWithDots(long gold, string shown) => Assert.Equal(shown, Converter.ConverGoldToString(gold));

    /// <summary>
    /// Shows at most the two largest units and cuts off the rest: 1,999 gives 1k, dropping 999, and
    /// 2,350,999,999 gives 2b350m, dropping the thousands. A zero second part is omitted, so
    /// 1,000,000 gives "1m" rather than "1m0k". Values below 1000 are shown plainly, and negatives
    /// get one leading minus.
    /// </summary>
    [Theory]
    [InlineData(0L, "0")]
    [InlineData(999L, "999")]
    [InlineData(-2350000L, "-2m350k")]
    [InlineData(1999L, "1k")]
    [InlineData(1000000L, "1m")]
    [InlineData(2350000L, "2m350k")]
    [InlineData(1000000000L, "1b")]
    [InlineData(2350999999L, "2b350m")]
    public void Converter_GoldToShortString(long gold, string shown) => Assert.Equal(shown, Converter.ConvertGoldToShortString(gold));

    /// <summary>
    /// 125 = 2 x 60 + 5 gives "2m 5s". A part that is zero is left out, so 0 gives an empty string.
    /// TrimEnd drops any space left after the last part.
    /// </summary>
    [Theory]
    [InlineData(125, "2m 5s")]
    [InlineData(45, "45s")]
    [InlineData(120, "2m")]
    [InlineData(0, "")]
    public void ConvertTime_MinutesAndSeconds(int seconds, string shown) => Assert.Equal(shown, ConvertTime.ConvertTimeToString(seconds).TrimEnd());

    [Fact]
    public void Sorter_SortsInclusiveRangeOnly()
    {
        // Duplicates and negatives make the partition step deal with equal keys and values on both
        // sides of zero.
        var all = new List<int> { 5, -1, 3, 3, 9, 0, 3, -7, 2 };
        Sorter.QuickSort(all, 0, all.Count - 1);
        Assert.Equal(new[] { -7, -1, 0, 2, 3, 3, 3, 5, 9 }, all);
        var part = new List<int> { 9, 4, 1, 3, 0 };
        // Both bounds are inclusive indices. Only positions 1 to 3 (4, 1, 3) are sorted, and the 9
        // and 0 at the ends stay in place.
        Sorter.QuickSort(part, 1, 3);
        Assert.Equal(new[] { 9, 1, 3, 4, 0 }, part);
    }

    /// <summary>
    /// Compares both components to three decimal places, allowing for float rounding from
    /// trigonometry and square roots.
    /// </summary>
    static void Near(float x, float y, Vector2 v) { Assert.Equal(x, v.x, 3); Assert.Equal(y, v.y, 3); }

    [Fact]
    public void UtilityPhysic_VectorGeometry()
    {
        // Takes end minus start in x and y and drops z: (3 - 1, 2 - 5) = (2, -3).
        Near(2, -3, UtilityPhysic.getVector(new Vector3(1, 5, 9), new Vector3(3, 2, -4)));
        // A 3-4-5 triangle: (4 - 1, 5 - 1) = (3, 4), whose length is 5.
        Assert.Equal(5f, UtilityPhysic.distance(new Vector2(1, 1), new Vector2(4, 5)), 4);
        // getK is the factor that scales the vector to the given length: |(3,4)| = 5, and 10 / 5 =
        // 2.
        Assert.Equal(2f, UtilityPhysic.getK(new Vector2(3, 4), 10), 4);
        // Steps from the point along the vector times k: (1,1) + 2 x (3,4) = (7, 9).
        Near(7, 9, UtilityPhysic.getPointByK(new Vector2(1, 1), new Vector2(3, 4), 2));
        Assert.Equal(180f, UtilityPhysic.getDegree(Mathf.PI), 3);
        Assert.Equal(Mathf.PI / 2, UtilityPhysic.getRadian(90), 4);
        // (-1, 1) gives PI/4 rather than 3PI/4, so this angle is not the usual atan2(y, x). The
        // test pins the convention the game uses.
        Assert.Equal(Mathf.PI / 4, UtilityPhysic.getAlphaByVector(new Vector2(-1, 1)), 4);
        // Rotating (3,4) to face a direction keeps its length of 5: facing (-1,0) gives (-5,0),
        // and facing (0,-1) gives (0,-5).
        Near(-5, 0, UtilityPhysic.rotationVectorByDir(new Vector2(3, 4), new Vector2(-1, 0), Vector2.zero));
        Near(0, -5, UtilityPhysic.rotationVectorByDir(new Vector2(3, 4), new Vector2(0, -1), Vector2.zero));
        // Components that differ by less than a tolerance count as equal. A 0.04 offset passes and
        // a 0.06 offset fails, so the bound lies between the two.
        Assert.True(UtilityPhysic.CompareVector(new Vector2(1.04f, 2), new Vector2(1f, 2)));
        Assert.False(UtilityPhysic.CompareVector(new Vector2(1.06f, 2), new Vector2(1f, 2)));
    }

    [Fact]
    public void UtilityPhysic_VelocityScaling()
    {
        // Lengthens the vector by the amount and keeps its direction: (3,4) has length 5, plus 5
        // gives length 10, which is (6,8). (-2,0) plus 3 gives (-5,0). A zero vector has no
        // direction and stays zero.
        var v = new Vector2(3, 4); UtilityPhysic.calculationAddVelocityMonster(ref v, 5); Near(6, 8, v);
        v = new Vector2(-2, 0); UtilityPhysic.calculationAddVelocityMonster(ref v, 3); Near(-5, 0, v);
        v = Vector2.zero; UtilityPhysic.calculationAddVelocityMonster(ref v, 3); Near(0, 0, v);
        v = new Vector2(5, 0); UtilityPhysic.calculatorVelocityByDistance(10, 4, ref v); Near(3, 0, v);
        // Scales the vector so its largest absolute component equals the given value. In (2,-4)
        // the largest is 4, and reaching 8 means a factor of 2, giving (4,-8). In (-6,3) the
        // largest is 6, and reaching 3 means a factor of 0.5, giving (-3,1.5). A zero vector stays
        // zero.
        Near(4, -8, UtilityPhysic.coverntVelocityByMaxDis(new Vector2(2, -4), 8));
        Near(-3, 1.5f, UtilityPhysic.coverntVelocityByMaxDis(new Vector2(-6, 3), 3));
        Near(0, 0, UtilityPhysic.coverntVelocityByMaxDis(Vector2.zero, 3));
        // The expected (4, 12) from (2,3) and (-2,4) shows that magnitudes are multiplied, 2 x 2
        // and 3 x 4, and that the factor's sign does not carry into x.
        v = new Vector2(2, 3); UtilityPhysic.mulVectorByXY(ref v, new Vector2(-2, 4)); Near(4, 12, v);
    }

    [Fact]
    public void ObjectPool_HandsOutInactiveChildrenAndGrows()
    {
        // Clears scene objects and pending frame work left by earlier tests.
        EngineLoop.Reset();
        var prefab = new GameObject("coin");
        prefab.transform.localScale = new Vector3(3, 3, 3);
        var layer = new GameObject("layer").transform;
        layer.position = new Vector3(10, 0, 0);
        var pool = new ObjectPool(prefab, layer, 2);
        Assert.Equal(2, pool.pool.Count);
        // Pre-built instances are parented to the layer, inactive, and reset to unit scale and
        // zero local position. This ignores both the prefab's scale of 3 and the layer's world
        // offset of 10.
        Assert.All(pool.pool, t => Assert.Equal((layer, false, Vector3.one, Vector3.zero), (t.parent, t.gameObject.activeSelf, t.localScale, t.localPosition)));
        var first = pool.pool[0];
        // Get takes the first idle instance, activates it and removes it from the list, so the
        // list only ever holds idle instances.
        var got = pool.Get();
        Assert.Same(first, got);
        Assert.True(got.gameObject.activeSelf);
        Assert.DoesNotContain(pool.pool, t => t == got);
        pool.Get();
        // The third Get finds the list empty and creates a new active child under the layer
        // instead of failing.
        var grown = pool.Get();
        Assert.Equal((layer, true), (grown.parent, grown.gameObject.activeSelf));
        Assert.Empty(pool.pool);
        // Add deactivates a returned instance, and that instance is the next one Get hands out.
        pool.Add(got);
        Assert.False(got.gameObject.activeSelf);
        Assert.Same(got, pool.Get());
        var empty = new ObjectPool(prefab, layer, 0);
        // A pool built with size 0 creates an instance on the first call.
        Assert.Equal((layer, true), (empty.Get().parent, empty.Get().gameObject.activeSelf));
        empty.Clear();
    }

    [Fact]
    public void ExtensionMethods_ChildrenAndComponents()
    {
        EngineLoop.Reset();
        // The input is ignored, and a fixed far-away point is returned.
        Assert.Equal(new Vector3(9999, 9999, 9999), new Vector3(1, 2, 3).ToUnseenPosition());
        var parent = new GameObject("parent").transform;
        parent.position = new Vector3(5, 5, 0);
        parent.localScale = new Vector3(2, 2, 2);
        var child = new GameObject("child").transform;
        child.position = new Vector3(1, 1, 1);
        // Given a Transform, AddChild reparents that object itself and returns its GameObject. It
        // resets the local scale to one and the local position to zero, despite the parent's scale
        // of 2 and its offset.
        Assert.Same(child.gameObject, parent.AddChild(child));
        Assert.Equal((parent, Vector3.one, Vector3.zero), (child.parent, child.localScale, child.localPosition));
        var prefab = new GameObject("prefab");
        // Given a GameObject, AddChild creates a copy under the parent and leaves the source
        // without a parent.
        var copy = parent.AddChild(prefab);
        Assert.NotSame(prefab, copy);
        Assert.Null(prefab.transform.parent);
        // Returns the last child, which here is the copy added after child.
        Assert.Same(copy, parent.GetChildAtLast());
        var other = new GameObject("other").transform;
        // AddToCurrentNode works in the other direction: it parents the receiver under the
        // argument and returns the receiver, so calls can be chained.
        Assert.Same(other, other.AddToCurrentNode(parent));
        Assert.Same(parent, other.parent);
        // The second call finds the Image added by the first one instead of adding another.
        Assert.Same(child.GetOrAddComponent<Image>(), child.GetOrAddComponent<Image>());
        parent.gameObject.RemoveAllChildView();
        // Children are destroyed later, so a frame must pass before childCount drops to zero.
        EngineLoop.Step();
        Assert.Equal(0, parent.childCount);
    }

    [Fact]
    public void MessageChatDealer_WrapsNameInOneOfThePhrases()
    {
        // 200 draws from three phrases make missing one of them vanishingly unlikely. Each phrase
        // wraps the name in the same color tag.
        var said = Enumerable.Range(0, 200).Select(_ => MessageChatDealer.getRandomChatDealer("Bob")).Distinct().ToList();
        Assert.Contains("Chúc <color=#57b1df>Bob</color> may mắn", said);
        Assert.Contains("Cảm ơn <color=#57b1df>Bob</color> ạ", said);
        // The third phrase is matched by its prefix only, since its text goes on after the name.
        Assert.Contains(said, s => s.StartsWith("Cố lên <color=#57b1df>Bob</color>"));
        Assert.Equal(3, said.Count);
    }

    [Fact]
    public void LoadResources_LoadsAssetsAndSpriteSheets()
    {
        EngineLoop.Reset();
        var prefab = EngineLoop.MakePrefab(new GameObject("Coin"));
        var texture = new Texture2D(4, 4);
        Sprite Named(string name) { var s = Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.zero); s.name = name; return s; }
        var paths = new[] { "Lib/Coin", "Lib/Tex", "Arts/Card/PlayingPack/a", "Arts/Card/PlayingPack/b", "Arts/Proflie/AvatarIcon/a", "Arts/Proflie/AvatarIcon/b" };
        var assets = new Object[] { prefab, texture, Named("AS"), Named("KH"), Named("av0"), Named("av1") };
        // Register maps a path to an asset, so the loaders resolve these paths without asset
        // files.
        for (int i = 0; i < paths.Length; i++) Resources.Register(paths[i], assets[i]);
        try
        {
            Assert.Same(prefab, LoadResources.Load<GameObject>("Lib/Coin"));
            // Load<GameObject> returns null when the asset at the path has another type, as well
            // as when the path is unknown.
            Assert.Null(LoadResources.Load<GameObject>("Lib/Tex"));
            Assert.Null(LoadResources.Load<GameObject>("Lib/Missing"));
            Assert.Same(texture, LoadResources.LoadResource<Texture2D>("Lib/Tex"));
            var loader = new GameObject("loader").AddComponent<LoadResources>();
            // Reads every sprite under the PlayingPack folder into a lookup keyed by sprite name,
            // which is how getSpriteCardPoker finds "KH".
            loader.LoadPokerCardPacker();
            loader.LoadPokerCardPacker(); // a second call keeps the parsed sheet
            Assert.Same(assets[3], loader.getSpriteCardPoker("KH"));
            loader.LoadPokerAvatarPacker();
            // Avatar sprites are looked up by index, in the order their assets were registered
            // under the folder.
            Assert.Equal(new[] { assets[4], assets[5] }, new[] { loader.getSpriteAvatar(0), loader.getSpriteAvatar(1) });
        }
        finally
        {
            // Unregisters every path, even when an assertion fails, so later tests see the
            // resource table unchanged.
            foreach (var p in paths) Resources.Register(p, null);
        }
    }

    [Theory]
    [InlineData(true, false, false)]
    [InlineData(false, true, true)]
    public void MeshInverter_FlipsCopyOfTheMesh(bool faces, bool normals, bool skinned)
    {
        EngineLoop.Reset();
        // Three submeshes with different topologies. Triangles and quads are rewound when
        // InvertFaces is set, and the line submesh is left as it is.
        var mesh = new Mesh { subMeshCount = 3 };
        mesh.SetIndices(new[] { 0, 1, 2, 2, 3, 0 }, MeshTopology.Triangles, 0);
        mesh.SetIndices(new[] { 0, 1, 2, 3 }, MeshTopology.Quads, 1);
        mesh.SetIndices(new[] { 0, 1 }, MeshTopology.Lines, 2);
        mesh.normals = Enumerable.Repeat(Vector3.forward, 4).ToArray();
        var go = new GameObject("m");
        if (skinned) go.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
        else go.AddComponent<MeshFilter>().sharedMesh = mesh;
        var inverter = go.AddComponent<MeshInverter>();
        inverter.InvertFaces = faces;
        inverter.InvertNormals = normals;
        // Inversion happens on the component's first frame, so one step must run before checking.
        EngineLoop.Step();
        var m = skinned ? go.GetComponent<SkinnedMeshRenderer>().sharedMesh : go.GetComponent<MeshFilter>().sharedMesh;
        // The renderer gets a new mesh. The shared original is left unchanged, as the last two
        // assertions confirm.
        Assert.NotSame(mesh, m);
        // Each triangle swaps its first two indices, so (0,1,2) becomes (1,0,2) and (2,3,0)
        // becomes (3,2,0). The quad's four indices are fully reversed.
        Assert.Equal(faces ? new[] { 1, 0, 2, 3, 2, 0 } : new[] { 0, 1, 2, 2, 3, 0 }, m.GetIndices(0));
        Assert.Equal(faces ? new[] { 3, 2, 1, 0 } : new[] { 0, 1, 2, 3 }, m.GetIndices(1));
        Assert.Equal(new[] { 0, 1 }, m.GetIndices(2));
        // InvertNormals negates every normal, turning forward into back.
        Assert.All(m.normals, n => Assert.Equal(normals ? Vector3.back : Vector3.forward, n));
        Assert.Equal(new[] { 0, 1, 2, 3 }, mesh.GetIndices(1));
        Assert.All(mesh.normals, n => Assert.Equal(Vector3.forward, n));
    }

    [Fact]
    public void UIMasks_SetSpriteUvAndOwnMaskMaterial()
    {
        EngineLoop.Reset();
        // The sprite sits at (128,64) with a size of 128 x 64 inside a 512 x 256 texture. Its uv
        // rect therefore runs from 128/512 = 0.25 and 64/256 = 0.25 up to 256/512 = 0.5 and
        // 128/256 = 0.5, which is the min and max corners expected as _MaskUv.
        var sprite = Sprite.Create(new Texture2D(512, 256), new Rect(128, 64, 128, 64), Vector2.zero);
        var mask = new Texture2D(8, 8);
        Image Masked(string name)
        {
            var image = new GameObject(name).AddComponent<Image>();
            image.sprite = sprite;
            image.gameObject.AddComponent<UICustomMask>()._mask = mask;
            return image;
        }
        var a = Masked("a");
        var b = Masked("b");
        var plain = new GameObject("plain").AddComponent<Image>();
        plain.sprite = sprite;
        // UICustomSpriteMask is given an image that already has its own material, and it writes
        // the uv into that material.
        plain.material = new Material(Shader.Find("UI/Default"));
        plain.gameObject.AddComponent<UICustomSpriteMask>();
        EngineLoop.Step();
        // Counts any exception thrown by the components during the frame, so a component that
        // fails in its first frame is caught here.
        Assert.Equal(0, EngineLoop.ExceptionCount);
        var uv = new Vector4(0.25f, 0.25f, 0.5f, 0.5f);
        Assert.Equal("UI/CustomMask", a.material.shader.name);
        Assert.Same(mask, a.material.GetTexture("_Mask"));
        // Each UICustomMask image gets its own material, so two images sharing a sprite cannot
        // overwrite each other's mask.
        Assert.NotSame(a.material, b.material);
        Assert.Equal(uv, a.material.GetVector("_MaskUv"));
        Assert.Equal(uv, plain.material.GetVector("_MaskUv"));
        // The shared default UI material must stay untouched by the mask components.
        Assert.False(Graphic.defaultGraphicMaterial.HasProperty("_MaskUv"));
    }
}
