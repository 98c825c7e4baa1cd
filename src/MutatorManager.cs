/*
 * Keeps one global, cyclic choice of game-mode mutator and applies it by writing shared static
 * fields on BattleScene and CharacterLogic: bone paths, per-colour textures and the timer-end
 * sound. Both switchMutator overloads work in the same order: undo the current mutator's extras,
 * update currentMutator and currentIndex, run the new mutator's set method, then post a briefing
 * message naming it. Set methods overwrite paths and textures completely, so only extras need
 * undoing. These extras are snowfall, obstacles, masks, scarves and pants. Each remove method must
 * therefore run before the next set method, or those extras pile up.
 */
using UnityEngine;

public static class MutatorManager
{
    /// <summary>
    /// Array order is the cycle order used by the parameterless switchMutator, and index 0 (None)
    /// is the fallback used by the selecting overload.
    /// </summary>
    public static readonly GameModeMutator[] availableMutators = new GameModeMutator[] { GameModeMutator.None, GameModeMutator.Santa, GameModeMutator.Penguin, GameModeMutator.SumoDash, GameModeMutator.BounceBowl };
    /// <summary>
    /// Computed once from the array length: five entries give 4.
    /// </summary>
    private static int maxIndex = availableMutators.Length - 1;
    private static int currentIndex = 0;
    /// <summary>
    /// Captured when this class is first initialized, before setAmerican can overwrite
    /// CharacterLogic.PATH_SCARF.
    /// </summary>
    private static string defaultScarfPath = CharacterLogic.PATH_SCARF;
   
    /// <summary>
    /// Starts at the enum's default value and is changed only by the two switchMutator overloads.
    /// </summary>
    public static GameModeMutator currentMutator { get; private set; }

    /// <summary>
    /// Steps to the next mutator and wraps around: from BounceBowl at index 4 it goes back to None
    /// at index 0.
    /// </summary>
    public static void switchMutator()
    {
        // The index moves before the teardown, which is harmless because the teardown switch reads
        // currentMutator, still the old value.
        currentIndex++;
        if (currentIndex > maxIndex)
        {
            currentIndex = 0;
        }

        // remove previous mutator effects
        switch (currentMutator)
        {
            // None has no case here because setDefault creates nothing that later needs removing.
            case GameModeMutator.Santa:
                removeSanta();
                break;
            case GameModeMutator.Penguin:
                removePenguin();
                break;
            case GameModeMutator.SumoDash:
                removeSumo();
                break;
            case GameModeMutator.BounceBowl:
                removeAmerican();
                break;
        }

        // currentMutator is only updated after the old mutator's teardown, so the teardown still
        // sees the outgoing value.
        currentMutator = availableMutators[currentIndex];
        switch (currentMutator)
        {
            case GameModeMutator.None:
                setDefault();
                break;
            case GameModeMutator.Santa:
                setSanta();
                break;
            case GameModeMutator.Penguin:
                setPenguin();
                break;
            case GameModeMutator.SumoDash:
                setSumo();
                break;
            case GameModeMutator.BounceBowl:
                setAmerican();
                break;
        }

        // The enum is turned into text by name, giving for example "Current mutator: Penguin".
        string _text = "Current mutator: " + currentMutator;
        BattleScene.m_menuScene.customBriefingSelected(CustomBriefingOptions.CustomMessage, _text);
    }

    /// <summary>
    /// Jumps straight to a chosen mutator; choosing the one already active returns before any
    /// teardown, so no second snowfall or obstacle hookup is made.
    /// </summary>
    public static void switchMutator(GameModeMutator _selectedMutator)
    {
        if (currentMutator == _selectedMutator)
        {
            return;
        }

        // The old index is kept so the code can tell afterwards whether the search found the
        // requested value.
        int _cIndex = currentIndex;

        // remove previous mutator effects
        switch (currentMutator)
        {
            case GameModeMutator.Santa:
                removeSanta();
                break;
            case GameModeMutator.Penguin:
                removePenguin();
                break;
            case GameModeMutator.SumoDash:
                removeSumo();
                break;
            case GameModeMutator.BounceBowl:
                removeAmerican();
                break;
        }
        
        currentMutator = _selectedMutator;

        // The loop does not stop at a match, but the array holds distinct values, so at most one
        // index is assigned.
        for (int i = availableMutators.Length-1; i > -1; i--)
        {
            if (availableMutators[i] == _selectedMutator)
            {
                currentIndex = i;
            }
        }

        // An unchanged index means the value is not in availableMutators; for example, with
        // Penguin at index 2 and an unlisted value requested, the index stays 2 and the mode falls
        // back to None at 0.
        if (_cIndex == currentIndex)
        {
            currentIndex = 0;
            currentMutator = availableMutators[0];
        }

        switch (currentMutator)
        {
            case GameModeMutator.None:
                setDefault();
                break;
            case GameModeMutator.Santa:
                setSanta();
                break;
            case GameModeMutator.Penguin:
                setPenguin();
                break;
            case GameModeMutator.SumoDash:
                setSumo();
                break;
            case GameModeMutator.BounceBowl:
                setAmerican();
                break;
        }

        string _text = "Current mutator: " + currentMutator;
        BattleScene.m_menuScene.customBriefingSelected(CustomBriefingOptions.CustomMessage, _text);
    }

    /// <summary>
    /// Restores the standard helmet and crown paths, the default timer-end sound and the four
    /// colour textures for each body type; PATH_SCARF is left to removeAmerican.
    /// </summary>
    private static void setDefault()
    {
        BattleScene.m_sound_timer_end = BattleScene.m_sound_timer_end_default;
        CharacterLogic.PATH_SPINE = "Spine";
        CharacterLogic.PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";
        CharacterLogic.PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/default";
        CharacterLogic.PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/default";
        BattleScene.m_red = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red");
        BattleScene.m_blue = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue");
        BattleScene.m_orange = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange");
        BattleScene.m_green = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green");
        BattleScene.m_red_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_red");
        BattleScene.m_blue_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_blue");
        BattleScene.m_orange_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_orange");
        BattleScene.m_green_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_green");
    }

    private static void setSanta()
    {
        // Santa is one of the modes with its own timer-end sound; Penguin and BounceBowl reuse the
        // default one.
        BattleScene.m_sound_timer_end = BattleScene.m_sound_timer_end_santa;

        CharacterLogic.PATH_SPINE = "Spine";
        CharacterLogic.PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";
        CharacterLogic.PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/christmas";
        CharacterLogic.PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/christmas";
        // All eight texture slots receive this one texture, so players of every colour share the
        // same body texture in this mode.
        string _path = "Objects/BashCharacter/Textures/tenor_diffuse_santaclaus";
        BattleScene.m_red = (Texture2D)Resources.Load(_path);
        BattleScene.m_blue = (Texture2D)Resources.Load(_path);
        BattleScene.m_orange = (Texture2D)Resources.Load(_path);
        BattleScene.m_green = (Texture2D)Resources.Load(_path);
        BattleScene.m_red_robot_brass = (Texture2D)Resources.Load(_path);
        BattleScene.m_blue_robot_brass = (Texture2D)Resources.Load(_path);
        BattleScene.m_orange_robot_brass = (Texture2D)Resources.Load(_path);
        BattleScene.m_green_robot_brass = (Texture2D)Resources.Load(_path);

        // Called with the default amount, so the prefab's own particle limits are kept.
        createSnowfall();
    }

    /// <summary>
    /// Keeps the default textures but swaps helmet, crown and scarf paths, and turns on obstacles,
    /// scarf visuals and helmet colouring.
    /// </summary>
    private static void setAmerican()
    {
        BattleScene.m_sound_timer_end = BattleScene.m_sound_timer_end_default;

        CharacterLogic.PATH_SPINE = "Spine";
        CharacterLogic.PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";
        CharacterLogic.PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/futis";
        CharacterLogic.PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/futis";
        // Only this mode changes PATH_SCARF; removeAmerican restores the original path.
        CharacterLogic.PATH_SCARF = "Spine/Spine1/Spine2/futis_panssari";
        BattleScene.m_red = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red");
        BattleScene.m_blue = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue");
        BattleScene.m_orange = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange");
        BattleScene.m_green = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green");

        BattleScene.m_red_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_red");
        BattleScene.m_blue_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_blue");
        BattleScene.m_orange_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_orange");
        BattleScene.m_green_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/robot_brass_diffuse_green");

        // This only hooks obstacle spawning to round events; obstacles first appear at the next
        // round start, not now.
        ObstacleManager.enableObstacles();
        CharacterLogic.enableScarfVisuals();
        CharacterLogic.enableHelmetColoring();
    }

    /// <summary>
    /// disableObstacles also destroys any obstacles already spawned, so leaving this mode mid-round
    /// clears them.
    /// </summary>
    private static void removeAmerican()
    {
        ObstacleManager.disableObstacles();
        CharacterLogic.disableScarfVisuals();
        CharacterLogic.disableHelmetColoring();
        CharacterLogic.PATH_SCARF = defaultScarfPath;
    }

    /// <summary>
    /// Instantiates the snowfall prefab as a child of the main camera so it moves with the view.
    /// The name "Snowfall" is what removeSnowfall searches for.
    /// </summary>
    private static void createSnowfall(float _maxParticleAmount = 1000f)
    {
        string _prefabPath = "Objects/BashCharacter/lumisade_prefab";
        GameObject _go = Resources.Load<GameObject>(_prefabPath);
        GameObject _fxGo = (GameObject)GameObject.Instantiate(_go);
        _fxGo.name = "Snowfall";

        // After parenting, the local scale and position are reset so the effect sits at the camera
        // origin, and the prefab's rotation is reapplied in local space.
        _fxGo.transform.parent = Camera.main.transform;
        _fxGo.transform.localScale = Vector3.one;
        _fxGo.transform.localPosition = Vector3.zero;
        _fxGo.transform.localRotation = _go.transform.localRotation;
        // Only a non-default amount changes the particle system; for example 2700 gives
        // maxParticles 2700 and emissionRate 0.15 × 2700 = 405.
        if (_maxParticleAmount != 1000f)
        {
            ParticleSystem ps = _fxGo.GetComponentInChildren<ParticleSystem>();
            ps.maxParticles = (int)_maxParticleAmount;
            ps.emissionRate = 0.15f * _maxParticleAmount; // 0.15f = orig emission rate 150f to max particles 1000
        }
    }

    /// <summary>
    /// FindChild searches only the camera's direct children, which is where createSnowfall places
    /// the effect.
    /// </summary>
    private static void removeSnowfall()
    {
        Transform _fx = Camera.main.transform.FindChild("Snowfall");
        GameObject.Destroy(_fx.gameObject);
    }

    /// <summary>
    /// Santa's textures and paths are replaced by the next set method, so only the snowfall needs
    /// removing.
    /// </summary>
    private static void removeSanta()
    {
        removeSnowfall();
    }

    /// <summary>
    /// Mirrors setPenguin's extras: the snowfall, the mask visuals and the scarf visuals.
    /// </summary>
    private static void removePenguin()
    {
        removeSnowfall();
        CharacterLogic.disableMaskVisuals();
        CharacterLogic.disableScarfVisuals();
    }

    /// <summary>
    /// The robot_brass slots also get the tenor penguin textures, and the snowfall is denser than
    /// Santa's: 2700 particles instead of 1000.
    /// </summary>
    private static void setPenguin()
    {
        BattleScene.m_sound_timer_end = BattleScene.m_sound_timer_end_default;

        CharacterLogic.PATH_SPINE = "Spine";
        CharacterLogic.PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";
        CharacterLogic.PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/penguin";
        CharacterLogic.PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/penguin";
        BattleScene.m_red = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red_penguin");
        BattleScene.m_blue = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue_penguin");
        BattleScene.m_orange = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange_penguin");
        BattleScene.m_green = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green_penguin");

        BattleScene.m_red_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red_penguin");
        BattleScene.m_blue_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue_penguin");
        BattleScene.m_orange_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange_penguin");
        BattleScene.m_green_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green_penguin");

        createSnowfall(2700f);
        CharacterLogic.enableMaskVisuals();
        CharacterLogic.enableScarfVisuals();
    }

    /// <summary>
    /// Uses its own timer-end sound and sumo textures for both body types, and adds pants visuals;
    /// there is no snowfall.
    /// </summary>
    private static void setSumo()
    {
        BattleScene.m_sound_timer_end = BattleScene.m_sound_timer_end_sumo;

        CharacterLogic.PATH_SPINE = "Spine";
        CharacterLogic.PATH_WINDUP_KEY = "Spine/Spine1/Spine2/veto/avain";
        CharacterLogic.PATH_HELMET = "Spine/Spine1/Spine2/Neck/Head/helmet/sumo";
        CharacterLogic.PATH_CROWN = "Spine/Spine1/Spine2/Neck/Head/crown/sumo";
        BattleScene.m_red = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red_sumo");
        BattleScene.m_blue = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue_sumo");
        BattleScene.m_orange = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange_sumo");
        BattleScene.m_green = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green_sumo");

        BattleScene.m_red_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_red_sumo");
        BattleScene.m_blue_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_blue_sumo");
        BattleScene.m_orange_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_orange_sumo");
        BattleScene.m_green_robot_brass = (Texture2D)Resources.Load("Objects/BashCharacter/Textures/tenor_diffuse_green_sumo");

        CharacterLogic.enablePantsVisual();
    }

    /// <summary>
    /// Only the pants visual is undone here; the next set method replaces paths, textures and
    /// sound.
    /// </summary>
    private static void removeSumo()
    {
        CharacterLogic.disablePantsVisual();
    }
}
