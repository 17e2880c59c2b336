using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

/// <summary>
/// The battle side of the scene table: the matchmaking, battle, result and tournament scenes and the prefabs the
/// battle loads or holds (tanks, the AmmoManager asset and its bullets, shields, drones, air forces, balloons,
/// helicopters, the coin). Only what the game's rules read is set: each script's object, the references it looks
/// up, the level's ground, ids, damage and cost numbers, curves and the animation events the flow waits on.
/// Everything else is left to the loader's fill pass (blank placeholders), except references to the game's own
/// scripts, which stay empty as the editor leaves them (see Emptied); art is never made.
/// </summary>
public static partial class BattleScenes
{
    /// <summary>Tank ids the code names: 0 (offline and training player), 1 (the default tank data), 4 (the trainer).</summary>
    public static readonly int[] TankIds = { 0, 1, 4 };

    public static void Register()
    {
        SceneManager.AddScene("matchThePlayer", () => Scene(BuildMatchThePlayer));
        SceneManager.AddScene("level_OldDesert", () => Scene(BuildOldDesert));
        SceneManager.AddScene("Result", () => Scene(BuildResult));
        SceneManager.AddScene("Tournament", () => Scene(BuildTournament));
        Resources.AddPrefab("TankManager", () => Emptied(MakeTankManager()));
        Resources.AddPrefab("EffectGenerator", () => Go("EffectGenerator").AddComponent<EffectGenerator>().gameObject);
    }

    // ---------------------------------------------------------------- what the ShareResource prefab holds

    /// <summary>The AmmoManager asset for ShareResource.Singletons: every ammo, its damage by upgrade level and the
    /// bullet prefab it fires. Made once (per engine reset).</summary>
    public static AmmoManager AmmoManagerAsset() => Asset<AmmoManager>("Battle/AmmoManager", MakeAmmoManager);

    /// <summary>Sets the ShareResource fields the battle reads (curves, AI data, power-up and sky object prefabs,
    /// battle sounds, offline players, chat groups); the menu's ShareResource maker calls it. A list the maker
    /// already filled (levelColors, chatGroupMessages) is kept.</summary>
    public static void SetShareResourceFields(ShareResource s)
    {
        s.damageCurve = DamageCurve();
        s.tankShieldUpgradeValue = Curve(0, 0.5f, 14, 1f);
        s.inGame_v_effects = Clips(2);
        s.inGame_l_effects = Clips(2);
        s.inGame_lou_effects = Clips(1);
        s.shield_prefabs = ShieldPrefabs();
        s.drone_prefabs = DronePrefabs();
        s.airForce_prefabs = AirForcePrefabs();
        s.balloon_perfabs = BalloonPrefabs();
        s.helicopter_perfabs = HelicopterPrefabs();
        s.destroyDinamicParticle = new[] { Effect("DestroyParticle") };
        s.destroyDinamicParticleSmall = new[] { Effect("DestroyParticleSmall") };
        s.deathSmokeParticle = Effect("DeathSmoke");
        s.burstDestroyParticle1 = Effect("BurstDestroy");
        s.radiusExplositionPerfab = Effect("RadiusExplosion");
        s.camera_effectPos_left = new Vector3(-3f, 0f, 4f);
        s.camera_effectPos_right = new Vector3(3f, 0f, 4f);
        s.camera_effectRot_left = new Vector3(0f, 4f, 0f);
        s.camera_effectRot_right = new Vector3(0f, -4f, 0f);
        s.camera_drone_zoomBack = -8f;
        s.camera_airforce_zoomBack = -12f;
        s.startZoomBack = -6f;
        s.timerColor = new Gradient
        {
            colorKeys = new[] { new GradientColorKey(Color.green, 0f), new GradientColorKey(Color.yellow, 0.6f), new GradientColorKey(Color.red, 1f) },
            alphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) }
        };
        if (s.levelColors == null || s.levelColors.Length == 0)
            s.levelColors = new[] { Color.white, Color.green, Color.blue, Color.yellow, Color.red };
        // AI: the bot's difficulty between these two curves by its level, its aim error by difficulty.
        s.levelToDifficulty_Min = Curve(1, 0.05f, 10, 0.3f, 30, 0.55f, 60, 0.75f);
        s.levelToDifficulty_Max = Curve(1, 0.3f, 10, 0.55f, 30, 0.8f, 60, 0.95f);
        // Chance (percent) per turn that a sky object (balloon or helicopter) comes, by the players' mean level.
        s.levelToExistSkyObject_Curve = Curve(1, 25f, 10, 35f, 30, 45f, 60, 50f);
        s.aiData = new AI_Data
        {
            curve1 = Curve(0, 0f, 1, 1f),
            curve2 = Curve(0, 1f, 1, 0f),
            misstakeValue = 1f,
            difficultyToChanseMisstake = Curve(0, 0.7f, 0.5f, 0.4f, 1, 0.1f),
            difficultyMaxMisstake = Curve(0, 12f, 0.5f, 8f, 1, 4f),
            difficultyMinMisstake = Curve(0, 5f, 0.5f, 3f, 1, 1f)
        };
        s.offlineGameModeSetting = new OfflineGameModeSetting
        {
            tank1 = new TankData(0, 0, 0), name1 = "Player 1",
            tank2 = new TankData(1, 0, 0), name2 = "Player 2"
        };
        if (s.chatGroupMessages == null || s.chatGroupMessages.Count == 0)
            s.chatGroupMessages = ChatGroupMessages();
    }

    /// <summary>How much of a shot's cost hits a tank by closeness (1 = on the tank, 0 = at the edge of the blast).</summary>
    public static AnimationCurve DamageCurve() => Curve(0, 0f, 0.3f, 0.15f, 0.6f, 0.55f, 0.85f, 0.95f, 1, 1f);

    /// <summary>The chat sticker groups: ids 0..2 (titles friendly, rivalry, hatred, the tags ChatUI opens), messages
    /// 0..22 (the ids the bot sends).</summary>
    public static List<ChatGroupMessage> ChatGroupMessages()
    {
        string[] titles = { "friendly", "rivalry", "hatred" };
        ChatMessage.MetaBot[] kinds = { ChatMessage.MetaBot.Friendly, ChatMessage.MetaBot.Competitive, ChatMessage.MetaBot.Enamy };
        string[] words = { "Hi!", "Good luck!", "Nice shot!", "Oops!", "Wow!", "Your turn!", "Hurry up!", "Missed!",
            "Well played!", "Thanks!", "Ha ha!", "Not bad!", "Help!", "Bring it on!", "Watch this!", "Lucky!",
            "Almost!", "Boom!", "Again?", "Come on!", "Coins!", "Sorry!", "GG" };
        var groups = new List<ChatGroupMessage>();
        for (int g = 0; g < titles.Length; g++)
        {
            var group = new ChatGroupMessage { id = g, title = titles[g], backImage = new Sprite { name = titles[g] } };
            for (int m = 0; m < words.Length; m++)
                group.messages.Add(new ChatMessage { id = m, en_message = words[m], metaBot = kinds[g] });
            groups.Add(group);
        }
        return groups;
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>A prefab or asset of the table, made once on its first use (the Resources entry of that name).</summary>
    static T Asset<T>(string name, Func<Object> make) where T : Object
    {
        if (Resources.Load(name) == null) Resources.AddPrefab(name, make);
        return Resources.Load<T>(name);
    }

    static GameObject Prefab(string name, Func<GameObject> make) => Asset<GameObject>("Battle/" + name, () => Emptied(make()));

    // ---------------------------------------------------------------- references to scripts left empty

    static readonly List<GameObject> s_Roots = new List<GameObject>();
    static readonly Dictionary<Type, Object> s_None = new Dictionary<Type, Object>();

    /// <summary>Builds a scene, then leaves empty the references to game scripts that it did not set.</summary>
    static void Scene(Action build)
    {
        s_Roots.Clear();
        build();
        foreach (GameObject root in s_Roots.ToArray()) Emptied(root);
        s_Roots.Clear();
    }

    /// <summary>
    /// A reference to one of the game's scripts that the scene or prefab did not set stays empty (None), as the
    /// editor leaves it: these are the runtime links (a bullet's Owner, the referee's current balloon, a slot's
    /// ammo...) and the optional parts whose absence the code tests (a shell's follow-up shell, obstacle, area).
    /// A blank placeholder there would be a live script acting in the match. Engine objects (transforms, images,
    /// sprites, clips...) are left to the loader's placeholders; keep names the "Type.field" entries that keep one.
    /// </summary>
    static Object Emptied(Object made)
    {
        GameObject root = made as GameObject ?? (made as Component)?.gameObject;
        if (root == null) return made;
        Assembly game = typeof(GameManager).Assembly;
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (Type t = script.GetType(); t != null && t.Assembly == game; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly != game || f.FieldType.IsAbstract) continue;
                    if ((object)f.GetValue(script) != null || Kept.Contains(t.Name + "." + f.Name)) continue;
                    if (!s_None.TryGetValue(f.FieldType, out Object none)) s_None[f.FieldType] = none = SceneKit.None(f.FieldType);
                    f.SetValue(script, none);
                }
        return made;
    }

    /// <summary>Script references the loader's placeholder stands in for (windows the battle only opens).</summary>
    static readonly HashSet<string> Kept = new HashSet<string> { "UIManager.profile", "Result.gemShop" };

    /// <summary>A blank effect prefab (a particle or smoke the code places; it draws nothing here).</summary>
    static GameObject Effect(string name) => Prefab(name, () => Go(name));

    static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = SceneKit.Obj(name, parent);
        if (parent == null) s_Roots.Add(go);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component =>
        Go(name, parent, x, y).AddComponent<T>();

    /// <summary>A UI object (RectTransform) under parent.</summary>
    static GameObject Ui(string name, Transform parent)
    {
        GameObject go = SceneKit.UI(name, parent);
        if (parent == null) s_Roots.Add(go);
        return go;
    }

    static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();

    static TextMeshProUGUI Text(string name, Transform parent) => Ui<TextMeshProUGUI>(name, parent);

    static Button Button(string name, Transform parent)
    {
        Button b = Ui<Button>(name, parent);
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        return b;
    }

    /// <summary>A slider whose fill rect holds an Image (UserInfo tints it).</summary>
    static Slider Slider(string name, Transform parent)
    {
        Slider s = Ui<Slider>(name, parent);
        s.fillRect = Ui<Image>("Fill", s.transform).rectTransform;
        return s;
    }

    /// <summary>A curve through (time, value) pairs with the auto tangents of AddKey.</summary>
    static AnimationCurve Curve(params float[] tv)
    {
        var c = new AnimationCurve();
        for (int i = 0; i + 1 < tv.Length; i += 2) c.AddKey(tv[i], tv[i + 1]);
        return c;
    }

    static AudioClip[] Clips(int n)
    {
        var clips = new AudioClip[n];
        for (int i = 0; i < n; i++) clips[i] = new AudioClip { name = "clip" + i };
        return clips;
    }

    static Sprite[] Sprites(int n)
    {
        var sprites = new Sprite[n];
        for (int i = 0; i < n; i++) sprites[i] = new Sprite { name = "sprite" + i };
        return sprites;
    }

    static BoxCollider Box(GameObject go, string tag, float w, float h, float cy = 0f)
    {
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, 4f);
        box.center = new Vector3(0f, cy, 0f);
        return box;
    }

    /// <summary>A path through points (x, y pairs), its PatchNodes children in order, keyed by their x gaps.</summary>
    static PatchCurve Way(string name, Transform parent, params float[] xy)
    {
        PatchCurve way = Add<PatchCurve>(name, parent);
        way.by_x_distance = true;
        for (int i = 0; i + 1 < xy.Length; i += 2) Add<PatchNode>("node" + i / 2, way.transform, xy[i], xy[i + 1]);
        return way;
    }
}
