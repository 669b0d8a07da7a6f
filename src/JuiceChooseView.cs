/*
 * A Unity UI view for filling a mould. The player drags a raspberry, peach or milk container onto
 * a target, then drags a knife after the milk pour. Each drag handler checks a trigger point
 * against the collider and runs a DOTween chain that carries the container into a pouring pose.
 * For raspberry and peach, Update then advances the fill per frame. The milk pour runs only on
 * fixed tweens and then brings in the knife, whose sweep finishes the milk layer. StartByStep
 * picks which container is active, and it relies on the positions that Awake records and the drag
 * subscriptions made in Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class JuiceChooseView : MonoBehaviour
{
    public Transform raspBerryJuice;
    public Transform triggerPosForRaspBerry;
    public UGUIDrag dragForRaspBerry;
    /// <summary>
    /// While true, and only while _curStep is RaspBerry, Update advances the raspberry fill and the
    /// stream sprite each frame.
    /// </summary>
    bool _isDoingRaspBerry;
    public Image raspBerryInCup;
    public Image raspBerryInMould;


    public Transform peachJuice;
    public Transform triggerPosForPeach;
    public UGUIDrag dragForPeach;
  
    bool _isDoingPeach;
    public Image peachInCup;
    public Image peachInMould;

    public Transform milk;
    public Transform triggerPosForMilk;
    public UGUIDrag dragForMilk;
   
    bool _isDoingMilk;
    public Image milkInCup;
    public Image milkInMould;
    public Image milkInMould2;

    public Transform knife;
    public Transform triggerPosForKnife;
    public UGUIDrag dragForKnife;
    public Transform KnifePos;
    int _stepForKnife;


   /// <summary>
   /// Selects which container StartByStep brings in and which branch of Update runs.
   /// </summary>
   public enum ChooseStep{
         RaspBerry,
         Milk,
         Peach,
   }

   public Transform juicePos;
   public BoxCollider2D collider;
   /// <summary>
   /// Set only by StartByStep; the Update branches check it together with the matching _isDoing
   /// flag.
   /// </summary>
   ChooseStep _curStep;
   public Transform liquid;
   /// <summary>
   /// Counts stream-sprite swaps during a pour; odd values show the first frame and even values the
   /// alternate frame.
   /// </summary>
   int _fallStep;


    
   /// <summary>
   /// hidePos is the off-screen target that containers and the knife leave to; showPos is where
   /// they wait to be dragged.
   /// </summary>
   public Transform hidePos;
   public Transform showPos;
   public Transform parent;
   /// <summary>
   /// Seconds since the current pour began. Milk, peach and raspberry all share it, and each pour
   /// resets it to zero when it starts.
   /// </summary>
   float _didTime;

    /// <summary>
    /// setStickInfo pairs these by index, so sticks must have at least as many entries as imgStick.
    /// </summary>
    public Image[] imgStick;
    public int[] sticks;

    public Transform juice;
    public Transform juiceInPos;

    /// <summary>
    /// Each is set once its pour or cut sequence completes. The raspberry and peach flags also stop
    /// the finish block in Update from running twice.
    /// </summary>
    public bool isRaspBerryFinished;
    public bool isMilkFinished;
    public bool isPeachFinished;

    public Button btnNext;

    public Transform UI;

    /// <summary>
    /// Recorded in Awake, before any tween moves the containers, so that StartByStep can put them
    /// back at their starting spots.
    /// </summary>
    Vector3 _milkPos;
    Vector3 _raspBerryPos;
    Vector3 _peachPos;

    /// <summary>
    /// Seconds a pour takes to fill the mould: at the default 3, a fill reaches half after 1.5 s.
    /// </summary>
    public float timeForRaspBerry = 3;
    public float timeForPeach = 3;
    public float timeForMilk = 3;
    void Awake()
    {
       
        _milkPos=milk.position;
        _raspBerryPos=raspBerryJuice.position;
        _peachPos=peachJuice.position;
    }

   
    public void Show(){
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }

    /// <summary>
    /// The activeSelf check stops a second call from restarting the tween. The grow from zero
    /// relies on hide having set the scale to zero.
    /// </summary>
    public void ShowNextButton(){
        if(!btnNext.gameObject.activeSelf){
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one,.5f);
        }
    }

    /// <summary>
    /// Sets the button's scale to zero so the next ShowNextButton grows it back to full size.
    /// </summary>
    public void hide(){
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale=Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }



    /// <summary>
    /// Restores all three containers to their recorded positions and re-enables their drags. Each
    /// branch then disables the drags that don't belong to the step. In each branch, the juice
    /// slides in over 1 s before the active container moves to showPos.
    /// </summary>
    public void StartByStep(ChooseStep step){

        _curStep=step;

        milk.position=_milkPos;
        raspBerryJuice.position=_raspBerryPos;
        peachJuice.position=_peachPos;

        dragForMilk.enabled=true;
        dragForPeach.enabled=true;
        dragForRaspBerry.enabled=true;

        milk.gameObject.SetActive(false);
        raspBerryJuice.gameObject.SetActive(true);
          peachJuice.gameObject.SetActive(false);
         // Raspberry is the first layer: only its container stays visible. The other two are
         // tweened to hidePos and left inactive.
         if(_curStep==ChooseStep.RaspBerry){
              dragForMilk.enabled=false;
            dragForPeach.enabled=false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            juice.DOMove(juiceInPos.position,1).OnComplete(()=>{
                    AudioManager.Instance.PlaySoundEffect("Sounds/loading_1");
                      AudioManager.Instance.PlaySoundEffect("VO/Slowly pour the fruit mixture into the mold");
                 raspBerryJuice.DOMove(showPos.position,1).OnComplete(()=>{
                     
                    milk.DOMove(hidePos.position,1).OnComplete(()=>{
                        milk.gameObject.SetActive(false);
                    });
                    peachJuice.DOMove(hidePos.position,1).OnComplete(()=>{
                         peachJuice.gameObject.SetActive(false);
                    });
                    dragForMilk.enabled=false;
                    dragForPeach.enabled=false;
                 });
            });
          }else if(_curStep==ChooseStep.Peach){
                 // The peach step sets the raspberry mould fully filled and the milk mould to
                 // opaque with the cream sprite. This shows the two earlier layers as already
                 // done.
                 dragForMilk.enabled=false;
            dragForPeach.enabled=true;
               peachJuice.gameObject.SetActive(true);
                raspBerryJuice.gameObject.SetActive(false);
            milk.gameObject.SetActive(false);

            raspBerryInMould.fillAmount=1;
            milkInMould.color=new Color(1,1,1,1);
            milkInMould.sprite=Resources.Load("mould/mould_cream3",typeof(Sprite)) as Sprite;

            milk.position=hidePos.position;
            raspBerryJuice.position=hidePos.position;
            dragForMilk.enabled=false;
            dragForRaspBerry.enabled=false;
            raspBerryJuice.gameObject.SetActive(false);
            milk.gameObject.SetActive(false);
            
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
             juice.DOMove(juiceInPos.position,1).OnComplete(()=>{
                     AudioManager.Instance.PlaySoundEffect("Sounds/loading_1");
                      AudioManager.Instance.PlaySoundEffect("VO/Slowly pour the fruit mixture into the mold");
                       peachJuice.DOMove(showPos.position,1).OnComplete(()=>{
                          
                 });
             });
            

          }
          else if(_curStep==ChooseStep.Milk){
             // Shows the raspberry layer as full. The milk mould is made fully transparent so the
             // milk pour can fade it in.
             dragForMilk.enabled=true;
             peachJuice.gameObject.SetActive(false);
               raspBerryJuice.gameObject.SetActive(false);
            milk.gameObject.SetActive(true);

            raspBerryInMould.fillAmount=1;
            milkInMould.color=new Color(1,1,1,0);
            raspBerryJuice.position=hidePos.position;

            
            dragForRaspBerry.enabled=false;
            raspBerryJuice.gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            juice.DOMove(juiceInPos.position,1).OnComplete(()=>{
                    AudioManager.Instance.PlaySoundEffect("Sounds/loading_1");
                    AudioManager.Instance.PlaySoundEffect("VO/Slowly pour the fruit mixture into the mold");
                 milk.DOMove(showPos.position,1).OnComplete(()=>{
                   
                    peachJuice.DOMove(hidePos.position,1).OnComplete(()=>{
                         peachJuice.gameObject.SetActive(false);
                    });
                    dragForPeach.enabled=false;

                 });
            });

          }
    }

    void OntouchDownForMilk(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

    /// <summary>
    /// Runs on every drag event, but acts only once the trigger point lies inside the collider.
    /// Disabling the drag before tweening starts the sequence a single time.
    /// </summary>
    void OnMoveForMilk(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
   
        if(collider.OverlapPoint(triggerPosForMilk.position)){
            
            dragForMilk.enabled=false;
            milk.SetParent(parent);
            // Moves to the pour spot over 1 s and then turns to juicePos's local rotation over 1
            // s. The pour begins only after both finish.
            milk.DOMove(juicePos.position,1).OnComplete(()=>{
                milk.DORotateQuaternion(juicePos.localRotation,1).OnComplete(()=>{
                    _isDoingMilk=true;
                    _didTime=0;
                    // The stream starts at zero width, so the DOScale below grows it in from
                    // nothing.
                    liquid.localScale=new Vector3(0,1,1);
                    liquid.gameObject.SetActive(true);
                    AudioManager.Instance.PlayMusic("Sounds/Pouring sauce",1,true);
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"mould/creamfall.png",liquid.gameObject.GetComponent<Image>(),null));
                    // The stream grows for 1.5 s and shrinks for 1.5 s. These 3 s match the colour
                    // fades below, so the stream vanishes as the mould finishes filling.
                    liquid.DOScale(new Vector3(1,1,1),1.5f).OnComplete(()=>{
                         
                         liquid.DOScale(new Vector3(0,1,1),1.5f).OnComplete(()=>{
                             AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
                             liquid.gameObject.SetActive(false);
                             liquid.localScale=new Vector3(1,1,1);
                         });
                    });
                    // Crossfades the cup and the mould over 3 s. Milk therefore fills on tweens
                    // alone, not through Update.
                    milkInCup.DOColor(new Color(1,1,1,0),3);
                     milkInMould.DOColor(new Color(1,1,1,1),3).OnComplete(()=>{
                        // Once the mould is opaque, the container tilts back over 0.5 s and leaves
                        // over 1 s. Only then does the knife appear, so cutting can't start before
                        // pouring ends.
                        milk.DORotateQuaternion(hidePos.rotation,.5f).OnComplete(()=>{
                        milk.DOMove(hidePos.position,1).OnComplete(()=>{
                              knife.gameObject.SetActive(true);
                            knife.DOMove(showPos.position,1);

                        });
                        
                    });
                    });
                    
                   
                });
            });
         
            
        }
    }

    void moveEndForMilk(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

     void OntouchDownForKnife(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

    /// <summary>
    /// Same trigger test as the milk drag. This chain is the only place that re-enables its own
    /// drag and that sets a finished flag.
    /// </summary>
    void OnMoveForKnife(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
        if(collider.OverlapPoint(triggerPosForKnife.position)){
            dragForKnife.enabled=false;
            knife.SetParent(parent);
               AudioManager.Instance.PlayMusic("Sounds/Pouring sauce",1,true);
              // The two 3 s fades swap the mould for the cut version while the knife moves. The
              // knife goes to KnifePos, sweeps 6 units right over 1 s, returns over 0.5 s and
              // sweeps again over 1.5 s: 3 s in all, matching the fades.
              knife.DOMove(KnifePos.position,1).OnComplete(()=>{
                    milkInMould2.DOColor(new Color(1,1,1,1),3);
                      milkInMould.DOColor(new Color(1,1,1,0),3);
                    knife.DOMoveX(KnifePos.position.x+6,1).OnComplete(()=>{
                        knife.DOMove(KnifePos.position,.5f).OnComplete(()=>{
                            knife.DOMoveX(KnifePos.position.x+6,1.5f).OnComplete(()=>{
                                AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
                                knife.DOMove(hidePos.position,1).OnComplete(()=>{
                                // The knife drag is re-enabled while the knife is hidden, so a
                                // later step can bring the knife back and drag it again.
                                dragForKnife.enabled=true;
                                knife.gameObject.SetActive(false);
                                isMilkFinished=true;
                              }); 
                            });
                        });
                    });
              });
        }
    }

    void moveEndForKnife(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }


    void OntouchDownForPeach(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

    /// <summary>
    /// Works like the raspberry pour. Update sees the pour only after the move and rotation, which
    /// take 2 s, once _isDoingPeach turns true.
    /// </summary>
    void OnMoveForPeach(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
        if(collider.OverlapPoint(triggerPosForPeach.position)){
            dragForPeach.enabled=false;
            peachJuice.SetParent(parent);
            peachJuice.DOMove(juicePos.position,1).OnComplete(()=>{
                peachJuice.DORotateQuaternion(juicePos.localRotation,1).OnComplete(()=>{

                    AudioManager.Instance.PlayMusic("Sounds/Pouring sauce",1,true);
                    _isDoingPeach=true;
                    _didTime=0;
                    // With _fallStep at zero, the first Update check (0.3 × 0 = 0) passes at once.
                    // It swaps to frame 4.png and then alternates every 0.3 s.
                    _fallStep=0;
                    // Sizing and showing the stream wait for the load callback, so the stream
                    // never appears before its sprite has loaded.
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/4.png",liquid.gameObject.GetComponent<Image>(),()=>{
                         liquid.gameObject.GetComponent<Image>().SetNativeSize();
                        liquid.gameObject.SetActive(true);
                    }));
                   
                });
            });
         
            
        }
    }

    void moveEndForPeach(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }


    void OntouchDownForRaspBerry(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

    void OnMoveForRaspBerry(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
        if(collider.OverlapPoint(triggerPosForRaspBerry.position)){
            // All three container drags are disabled here, not just the raspberry one, so no other
            // pour can start during this one.
            dragForMilk.enabled=false;
            dragForPeach.enabled=false;
            dragForRaspBerry.enabled=false;
            raspBerryJuice.SetParent(parent);
            raspBerryJuice.DOMove(juicePos.position,1).OnComplete(()=>{
                raspBerryJuice.DORotateQuaternion(juicePos.localRotation,1).OnComplete(()=>{
                    
                    _isDoingRaspBerry=true;
                    _didTime=0;
                     AudioManager.Instance.PlayMusic("Sounds/Pouring sauce",1,true);
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/10.png",liquid.gameObject.GetComponent<Image>(),()=>{
                         liquid.gameObject.GetComponent<Image>().SetNativeSize();
                        liquid.gameObject.SetActive(true);
                    }));
                    
                });
            });
         
            
        }
    }

    void moveEndForRaspBerry(UGUIDrag uguidrag, UnityEngine.EventSystems.PointerEventData pointer){
      
    }

    /// <summary>
    /// Loads each sprite from Resources by number. For example, sticks {2,5} loads "mould/stick/2"
    /// and "mould/stick/5" into the first two images. overrideSprite leaves each image's own sprite
    /// untouched.
    /// </summary>
    public void setStickInfo(int[] sticksTemp){
        sticks=sticksTemp;
        int i=0;
        foreach(Image img in imgStick){
            img.overrideSprite=Resources.Load("mould/stick/"+sticks[i],typeof(Sprite)) as Sprite;
            img.SetNativeSize();
             img.enabled=true;
            i++;
        }
    }

    /// <summary>
    /// Subscribes each drag's begin, drag and end events once. Most drag logic sits in the OnMove
    /// handlers, and the begin and end handlers are empty.
    /// </summary>
    void Start()
    {
       
        dragForRaspBerry.OnBeginDragAction+=OntouchDownForRaspBerry;
        dragForRaspBerry.OnDragAction+=OnMoveForRaspBerry;
        dragForRaspBerry.OnEndDragAction+=moveEndForRaspBerry;

        dragForPeach.OnBeginDragAction+=OntouchDownForPeach;
        dragForPeach.OnDragAction+=OnMoveForPeach;
        dragForPeach.OnEndDragAction+=moveEndForPeach;

        dragForMilk.OnBeginDragAction+=OntouchDownForMilk;
        dragForMilk.OnDragAction+=OnMoveForMilk;
        dragForMilk.OnEndDragAction+=moveEndForMilk;

         dragForKnife.OnBeginDragAction+=OntouchDownForKnife;
        dragForKnife.OnDragAction+=OnMoveForKnife;
        dragForKnife.OnEndDragAction+=moveEndForKnife;
    }


    void Update()
    {

        // Tracing from _fallStep 0: at 0 s it goes to 1 and shows 10.png. At 0.3 s it goes to 2
        // and shows 10-1.png. At 0.6 s it goes to 3 and shows 10.png again.
        if(_curStep==ChooseStep.RaspBerry&&_isDoingRaspBerry){
            _didTime+=Time.deltaTime;
            // The stream frame switches every 0.3 s; each pour starts its count from zero.
            if(_didTime>=0.3*_fallStep){
                _fallStep++;
                 if(_fallStep%2!=0){
                     StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/10.png",liquid.gameObject.GetComponent<Image>(),null));
                 }else{
                     StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/10-1.png",liquid.gameObject.GetComponent<Image>(),null));
                 }
            }
            // The fill grows linearly with time: at 1.5 s of 3 s the mould is 0.5 and the cup 0.5.
            // Image.fillAmount is clamped to 0..1, so the mould stops at 1.
            raspBerryInMould.fillAmount=_didTime/timeForRaspBerry;
            raspBerryInCup.fillAmount=1-raspBerryInMould.fillAmount;

             // Uses >= because the clamped fill lands exactly on 1. This block stops the loop
             // sound, hides the stream and ends the per-frame updates.
             if(raspBerryInMould.fillAmount>=1&&!isRaspBerryFinished){
                 AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
                 AudioManager.Instance.PlaySoundEffect("VO/Great");
                _isDoingRaspBerry=false;
                 liquid.gameObject.SetActive(false);
                 isRaspBerryFinished=true;
                 dragForRaspBerry.transform.DOMove(hidePos.position,0.5f);
             }


        }

         // Same timing and sprite alternation as the raspberry branch, using the 4 frames and
         // timeForPeach.
         if(_curStep==ChooseStep.Peach&&_isDoingPeach){
            _didTime+=Time.deltaTime;
            if(_didTime>=0.3*_fallStep){
                _fallStep++;
                 if(_fallStep%2!=0){
                     StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/4.png",liquid.gameObject.GetComponent<Image>(),null));
                 }else{
                     StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,"fall/4-1.png",liquid.gameObject.GetComponent<Image>(),null));
                 }
            }
            peachInMould.fillAmount=_didTime/timeForPeach;
            peachInCup.fillAmount=1-peachInMould.fillAmount;

             if(peachInMould.fillAmount>=1&&!isPeachFinished){
                 AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
                 AudioManager.Instance.PlaySoundEffect("VO/Great");
                _isDoingPeach=false;
                 liquid.gameObject.SetActive(false);
                 isPeachFinished=true;
                 dragForPeach.transform.DOMove(hidePos.position,0.5f);
             }


        }

        // Milk progress comes only from the tweens in OnMoveForMilk, so this branch has no
        // per-frame work.
        if(_curStep==ChooseStep.Milk&&_isDoingMilk){
          
        }
    }
}
