/*
 * Runs the title screen: every sprite and the camera background start transparent, then the text
 * logo, crystal and background fade to white over 1.5 s. Four seconds after Start, the crystal and
 * background fade to black. Only when that fade completes does the tap prompt start pulsing and
 * input unlock. The first tap waits on a 0.5 s colour tween of the painting and then loads the
 * game scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TitleScene : MonoBehaviour 
{
    bool inputAllowed;
    public SpriteRenderer logoCrystal;
    public SpriteRenderer logoText0;
    public SpriteRenderer logoText1;
    public SpriteRenderer logoPainting;
    public SpriteRenderer tapText;
    SpriteRenderer logo;
    public Camera cam;

    void Awake()
    {
        inputAllowed = false;
        logoCrystal.color = Color.clear;
        logoText0.color = Color.clear;
        logoText1.color = Color.clear;
        logoPainting.color = Color.clear;
        tapText.color = Color.clear;
        cam.backgroundColor = Color.clear;
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            if(inputAllowed)
            {
                // Cleared before the coroutine starts, so further taps cannot start the game
                // twice.
                inputAllowed = false;
                StartCoroutine("PrepGame");
            }
        }
    }

    void Start()
    {
        logo = logoText0;
        Color newCol = Color.clear;
        DOTween.To( ()=>newCol, c=>newCol = c, Color.white, 1.5f).OnUpdate(()=>{
            logo.color = newCol;
            logoCrystal.color = newCol;
            cam.backgroundColor = newCol;
        });
        StartCoroutine("NextStep");
    }

    IEnumerator NextStep()
    {
        yield return new WaitForSeconds(4f);
        Color newCol = Color.white;
        DOTween.To( ()=>newCol, c=>newCol = c, Color.black, 2.5f).OnUpdate(()=>{
            cam.backgroundColor = newCol;
            logoCrystal.color = newCol;
        }).OnComplete(()=>{
            // Loops forever as a yoyo between the prompt's starting colour, transparent from
            // Awake, and pale yellow.
            tapText.DOColor(new Color(1f,1f,0.8f), 0.35f).SetLoops(-1, LoopType.Yoyo);
            inputAllowed = true;
        });
    }

    IEnumerator PrepGame()
    {
        yield return new WaitForSeconds(0f);
        logoPainting.DOColor(Color.clear, 0.5f).OnComplete(()=>StartGame()); 
    }

    void StartGame()
    {
        Application.LoadLevel("TestSceneLandscape");
    }
}
