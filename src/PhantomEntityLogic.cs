/*
 * Creates a copy of a phantom GameObject at a start point chosen by screen shape, then tells the
 * copy to peek. Only x and z are moved; the source object's height and rotation are kept.
 */
using UnityEngine;

public class PhantomEntityLogic : BasicLogic
{
    public Color m_color;
    private GameObject p_gameObject;
    private FTweener m_tweener;
    private int m_tween;

    public PhantomEntityLogic(IScene _scene, FEntityEngine _entityEngine, GameObject _gameObject, Vector3 _position)
        : base(_scene)
    {

    }

    public void initialize(GameObject _gameObject)
    {
        // not using entities at all

        Vector3 _phantomSt = _gameObject.transform.position;
        // Wide screens are checked first: a 16:9 view (aspect about 1.78) starts at x -20.5.
        // iPhone-ratio screens start at -16 whatever their size. Any other screen uses the source
        // object's own position.
        if (Camera.main.aspect > 1.6f)
        {
            _phantomSt = new Vector3(-20.5f, _gameObject.transform.position.y, -0.5f);
        }
        else if(BattleParams.IPHONE_ASPECT_RATIO && BattleParams.SMALL_SCREEN)
        {
            _phantomSt = new Vector3(-16f, _gameObject.transform.position.y, -0.5f);
        }
        else if (BattleParams.IPHONE_ASPECT_RATIO)
        {
            _phantomSt = new Vector3(-16f, _gameObject.transform.position.y, -0.5f);
        }
        p_gameObject = (GameObject)GameObject.Instantiate(_gameObject, _phantomSt, _gameObject.transform.rotation);

        // The peek reaches PhantomComponent.peek on the copy, which then destroys that copy
        // itself.
        p_gameObject.SendMessage("peek");
    }
}
