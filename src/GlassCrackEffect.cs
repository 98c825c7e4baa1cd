/*
 * Spawns crack effects along the four edges of the UI camera's view and fades them away. Static
 * lists track the live cracks on each edge and cap each edge at four. spawnNew picks a random edge
 * that still has room and a random point along it, inset from the corners, then instantiates the
 * prefab and files the instance under that edge. destroyAllInstances asks every tracked crack to
 * fade and empties the lists, after which each instance's Update lowers its alpha and destroys it.
 * The edge endpoints are computed from the screen size on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlassCrackEffect : MonoBehaviour {
    private struct CrackPosition {
        public Vector3 spawnPosition;
        public int screenSide;
        /// <summary>
        /// allSpawnsAreFull is set only by noMoreSpawns, which also uses -1 as its side.
        /// </summary>
        public bool allSpawnsAreFull;

        public CrackPosition(Vector3 _spawnPosition, int _screenSide) {
            spawnPosition = _spawnPosition;
            screenSide = _screenSide;
            allSpawnsAreFull = false;
        }

        public CrackPosition(Vector3 _spawnPosition, int _screenSide, bool _allSpawnsAreFull) {
            spawnPosition = _spawnPosition;
            screenSide = _screenSide;
            allSpawnsAreFull = _allSpawnsAreFull;
        }

        public static CrackPosition noMoreSpawns {
            get {
                return new CrackPosition(Vector3.zero, -1, true);
            }
        }
    }

    /// <summary>
    /// With four edges, at most 16 cracks are tracked at once.
    /// </summary>
    private const int maximumEffectsPerSide = 4;

    private const int TOP_SIDE = 0;
    private const int RIGHT_SIDE = 1;
    private const int BOTTOM_SIDE = 2;
    private const int LEFT_SIDE = 3;

    /// <summary>
    /// A crack starts fading 0.5 game seconds after it is asked to, and it is destroyed 1.8 seconds
    /// later, 2.3 seconds in total.
    /// </summary>
    private const float preFadeDuration = 0.5f;
    private const float fadeDuration = 1.8f;

    private static List<GlassCrackEffect> topCracks = new List<GlassCrackEffect>(maximumEffectsPerSide);
    private static List<GlassCrackEffect> rightCracks = new List<GlassCrackEffect>(maximumEffectsPerSide);
    private static List<GlassCrackEffect> bottomCracks = new List<GlassCrackEffect>(maximumEffectsPerSide);
    private static List<GlassCrackEffect> leftCracks = new List<GlassCrackEffect>(maximumEffectsPerSide);

    private static Vector3 topLeft;
    private static Vector3 topRight;
    private static Vector3 rightUp;
    private static Vector3 rightDown;
    private static Vector3 bottomLeft;
    private static Vector3 bottomRight;
    private static Vector3 leftUp;
    private static Vector3 leftDown;

    public static void playCrackSound () {
        AudioManager.playEffectWithPitch(BattleScene.glass_crack, Random.Range(1.1f, 2f));
    }

    // spawns one effect away from other effects
    public static GlassCrackEffect spawnNew (Vector3 _screenPos) {
        // On low-end settings, without a UI camera, or with every edge full, no crack is made and
        // null is returned.
        if (BattleParams.LOW_END) {
            return null;
        }

        GameObject uiCameraGO = GameObject.Find("UI Camera");
        if (uiCameraGO == null) {
            return null;
        }

        Camera uiCamera = uiCameraGO.GetComponent<Camera>();
        if (uiCamera == null) {
            return null;
        }

        CrackPosition crackSpawn = getAllowedSpawnPosition(uiCamera);
        if (crackSpawn.allSpawnsAreFull) {
            return null;
        }

        playCrackSound();

        GameObject instance = (GameObject)MonoBehaviour.Instantiate(BattleScene.glassCrackPrefab, crackSpawn.spawnPosition, new Quaternion(0, 180, 0, 0));
        // Each crack gets a random roll about its forward axis, so repeated cracks don't look
        // identical.
        instance.transform.Rotate(instance.transform.forward, Random.Range(0f, 360f));
        GlassCrackEffect logic = instance.GetComponent<GlassCrackEffect>();

        // Side values other than 0, 1 and 2 are filed under the left list, matching the default
        // position branch.
        switch (crackSpawn.screenSide) {
            case TOP_SIDE: topCracks.Add(logic); break;
            case RIGHT_SIDE: rightCracks.Add(logic); break;
            case BOTTOM_SIDE: bottomCracks.Add(logic); break;
            default: leftCracks.Add(logic); break;
        }

        return logic;
    }

    // attempts to calculate the areas in the screen, where elements are allowd to spawn
    private static void preCalculateAreaEndPoints (Camera _uiCamera) {
        // The margin keeps cracks away from the corners. For example, with a screen width of 1000
        // and a scale factor of 1, top cracks span screen x from 200 to 800.
        float offsetFromScreen = 200 * PmDeviceInfo.screenScaleFactor; // establishes "safeZone" away from visible screen area

        topLeft = _uiCamera.ScreenToWorldPoint(new Vector3((offsetFromScreen), Screen.height, 0));
        topRight = _uiCamera.ScreenToWorldPoint(new Vector3((Screen.width - offsetFromScreen), Screen.height, 0));

        rightUp = _uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, (Screen.height - offsetFromScreen), 0));
        rightDown = _uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, (offsetFromScreen), 0));

        bottomLeft = _uiCamera.ScreenToWorldPoint(new Vector3((offsetFromScreen), 0, 0));
        bottomRight = _uiCamera.ScreenToWorldPoint(new Vector3((Screen.width - offsetFromScreen), 0, 0));

        leftUp = _uiCamera.ScreenToWorldPoint(new Vector3(0, (Screen.height - offsetFromScreen), 0));
        leftDown = _uiCamera.ScreenToWorldPoint(new Vector3(0, (offsetFromScreen), 0));
    }

    // picks a random allowed spawn position
    private static CrackPosition getAllowedSpawnPosition (Camera _uiCamera) {
        // topLeft equals topRight only while both are still unset, so the endpoints are computed
        // once, and later screen size changes don't recompute them.
        if (topLeft == topRight) {
            preCalculateAreaEndPoints(_uiCamera);
        }

        Vector3 pos;
        List<int> allowedScreenSides = new List<int>(maximumEffectsPerSide);

        if (topCracks.Count < maximumEffectsPerSide) {
            allowedScreenSides.Add(TOP_SIDE);
        }
        if (rightCracks.Count < maximumEffectsPerSide) {
            allowedScreenSides.Add(RIGHT_SIDE);
        }
        if (bottomCracks.Count < maximumEffectsPerSide) {
            allowedScreenSides.Add(BOTTOM_SIDE);
        }
        if (leftCracks.Count < maximumEffectsPerSide) {
            allowedScreenSides.Add(LEFT_SIDE);
        }

        if (allowedScreenSides.Count == 0) {
            return CrackPosition.noMoreSpawns;
        }
        
        // Only edges below the cap are candidates, so a full edge is never chosen.
        int randomScreenSide = MiscTools.getRandomValueFromArray<int>(allowedScreenSides.ToArray());
        switch (randomScreenSide) {
            case TOP_SIDE: pos = new Vector3(Random.Range(topLeft.x, topRight.x), topLeft.y, 0); break;
            case RIGHT_SIDE: pos = new Vector3(rightUp.x, Random.Range(rightDown.y, rightUp.y), 0); break;
            case BOTTOM_SIDE: pos = new Vector3(Random.Range(bottomLeft.x, bottomRight.x), bottomLeft.y, 0); break;
            default: pos = new Vector3(leftUp.x, Random.Range(leftDown.y, leftUp.y), 0); break;
        }
        // The depth is forced to -12, whatever depth ScreenToWorldPoint returned.
        pos.z = -12;

        return new CrackPosition(pos, randomScreenSide);
    }

    /// <summary>
    /// The lists are emptied at once, so new cracks can spawn on those edges while the old ones are
    /// still fading.
    /// </summary>
    public static void destroyAllInstances () {
        for (int i = 0; i < topCracks.Count; i++) {
            topCracks[i].fadeAndDestroySelf();
        }
        topCracks.Clear();

        for (int i = 0; i < rightCracks.Count; i++) {
            rightCracks[i].fadeAndDestroySelf();
        }
        rightCracks.Clear();

        for (int i = 0; i < bottomCracks.Count; i++) {
            bottomCracks[i].fadeAndDestroySelf();
        }
        bottomCracks.Clear();

        for (int i = 0; i < leftCracks.Count; i++) {
            leftCracks[i].fadeAndDestroySelf();
        }
        leftCracks.Clear();
    }

    float fadeStartTime;
    float selfRemovalTime;

    Material myMaterial;
    bool isFading;

    public void Awake () {
        isFading = false;

        // Reading renderer.material gives this instance its own material, so fading one crack
        // leaves the others unchanged.
        myMaterial = gameObject.renderer.material;
    }

    public void fadeAndDestroySelf () {
        fadeStartTime = BattleScene.m_gameTime + preFadeDuration;
        selfRemovalTime = fadeStartTime + fadeDuration;

        isFading = true;
    }

    public void Update () {
        if (isFading == false) {
            return;
        }
        
        if (BattleScene.m_gameTime < fadeStartTime) {
            return;
        }

        if (myMaterial != null) {
            // Alpha is multiplied by 0.9 on every frame once fading starts, so the fade depends on
            // frame rate. After 10 frames, alpha is about 0.35 of its starting value.
            myMaterial.color = new Color(myMaterial.color.r,
                                         myMaterial.color.g,
                                         myMaterial.color.b,
                                         myMaterial.color.a * 0.9f);
        }

        // The object is destroyed once the removal time is reached, whatever alpha it has left.
        if (BattleScene.m_gameTime >= selfRemovalTime) {
            Destroy(gameObject);
        }
    }
}
