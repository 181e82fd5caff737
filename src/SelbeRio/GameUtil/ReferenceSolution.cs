using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine.UI;
using SelbeRio.GameUtil;
using System.Collections.ObjectModel;

namespace SelbeRio.GameUtil
{
    public class MainGameScript : MonoBehaviour {

        protected bool gameIsDead = false;
        

        public virtual void die(int state)
        {
            if(gameIsDead)
            {
                Debug.LogWarning("Cannot call die more than 1 time!!!");
                return;
            }
            gameIsDead = true;
            
            int gameIndex = int.Parse(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(3 + (Interface.InterfacePlayList.ActionList.currentChapterIndex + 1).ToString().Length + 4, 1));
            Sound.SoundManager.getInstance().StopAll();
            
            // Analytics
            string event_name = "gameOver";
            Dictionary<string, object> event_params = new Dictionary<string, object>();
            event_params.Add("game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            event_params.Add("state", state);
            UnityEngine.Analytics.Analytics.CustomEvent(event_name, event_params);
            
            int chapter = Interface.InterfacePlayList.ActionList.currentChapterIndex + 1;
            GameControl.lastOutroCapIndex = chapter;
            GameControl.lastOutroGameIndex = gameIndex;
            string movieName = "c" + chapter + "o" + gameIndex;
            if(state == 1)
                movieName += "g";
            else movieName += "b";

            MovieConfig.Create(movieName + ".mp4", "Interface_Capitol", string.Empty, true, true, false, true, false, MovieConfig.MovieType.NORMAL);
            Interface.Events.NavigationEventParams eParams = new Interface.Events.NavigationEventParams(Interface.Events.NavigationEventParams.EventType.START, Interface.Events.NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
            Interface.Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(eParams);

            Interface.InterfacePlayList.ActionList.currentChapter.ProccessAction(true);
        }
    }
	[System.Serializable]
	public class MultiDimensionalArray<T>: IEnumerable
	{
		public T[] elements;
		
		public MultiDimensionalArray(int size)
		{
			elements = new T[size];
		}
		
		public int Length
		{
			get{ return elements.Length;}
		}
		public T this[int index]
		{
			get{
				try {
					return elements[index];
				}	
				catch(IndexOutOfRangeException e)
				{
					throw new IndexOutOfRangeException(e.Message +"(" + index + ")");
				}
				
			}
			set{ elements[index] = value;}
		}
		
		public IEnumerator GetEnumerator()
		{
			for(int i = 0; i< Length; i++)
				yield return this[i];
		}
	}
	
	
	[System.Serializable]
	public class MultiDimensionalGameObjectArray :  MultiDimensionalArray<GameObject>
	{
		public MultiDimensionalGameObjectArray(int size):base(size)
		{}
	}
	
	[System.Serializable]
	public class MultiDimensionalSpriteArray : MultiDimensionalArray<SimpleSpriteSequence>
	{
		public MultiDimensionalSpriteArray(int size):base(size)
		{}
	}
	
	public class Randomizer
	{
	    public IRandomizerRule<int> randomRule;
		    
	    private int min;
	    private int max;
	    
	    public Randomizer(IList array):this(0, array.Count - 1, new RandomizerRules.DefaultRandomRule(0, array.Count - 1))
	    {}
	    
	    public Randomizer(Array array):this(0, array.Length - 1, new RandomizerRules.DefaultRandomRule(0, array.Length - 1))
	    {}
	    
	    public Randomizer(int min, int max):this(min, max, new RandomizerRules.DefaultRandomRule(min, max))
	    {
	    }
	    
	    public Randomizer(Array array, IRandomizerRule<int> rules):this(0, array.Length - 1, rules)
	    {}
	    
	    public Randomizer(IList array, IRandomizerRule<int> rules):this(0, array.Count - 1, rules)
	    {}
	    
	    /// <summary>
	    /// Creates an instance of random Integer generator.
	    /// </summary>
	    /// <param name="minMax"> the inclusive minimum and maximum values for random calls </param>
	    public Randomizer(NumberRange minMax):this(minMax, new RandomizerRules.DefaultRandomRule(minMax.min, minMax.max))
        {    }
	    
	    public Randomizer(NumberRange minMax, IRandomizerRule<int> rules):this(minMax.min, minMax.max, rules)
	    {}
        

	    public Randomizer(int min, int max, IRandomizerRule<int> rules)
	    {
	        this.min = min;
	        this.max = max;
	        this.randomRule = rules;
	    }
	    
	    public int Min
	    {
	    	get{ return min; }
	    }
	    
	    public int Max
	    {
	    	get{ return max; }
	    }
	    
        /// <summary>
        /// Creates new Randomizer for NumberRange.
        /// </summary>
        /// <typeparam name="T">the kind of rule random will be using</typeparam>
        /// <param name="minMax">the NumberRange min and max number inclusive</param>
        public static Randomizer CreateRandomizer<T>(NumberRange minMax) where T : IRandomizerRule<int>
        {
	        return new Randomizer(minMax.min, minMax.max, (T) Activator.CreateInstance(typeof(T), new object[] { minMax.min, minMax.max }));
        }

        /// <summary>
        /// Creates new Randomizer for a min and max range.
        /// </summary>
        /// <typeparam name="T">the kind of random rule randomizer will be using</typeparam>
        /// <param name="min">the inclusive minimum value</param>
        /// <param name="max">the inclusive maximum value</param>
        public static Randomizer CreateRandomizer<T>(int min, int max) where T : IRandomizerRule<int>
        {
	        return new Randomizer(min, max, (T) Activator.CreateInstance(typeof(T), new object[] { min, max }));

        }

        /// <summary>
        /// Creates new Randomizer from an Array.
        /// </summary>
        /// <typeparam name="T">the kind of random rule randomizer will be using</typeparam>
        /// <param name="array">the array</param>
        public static Randomizer CreateRandomizer<T>(Array array) where T : IRandomizerRule<int>
        {
	        return new Randomizer(0, array.Length - 1, (T) Activator.CreateInstance(typeof(T), new object[] { 0, array.Length - 1 }));
        }

        /// <summary>
        /// Create new Randomizer from Collection that implements IList.
        /// </summary>
        /// <typeparam name="T">the kind of rule randomizer will be using</typeparam>
        /// <param name="array">the array</param>
        public static Randomizer CreateRandomizer<T>(IList array) where T : IRandomizerRule<int>
        {
	        return new Randomizer(0, array.Count - 1, (T) Activator.CreateInstance(typeof(T), new object[] { 0, array.Count - 1 }));
	    }

        /// <summary>
        /// Gets a random number from this randomizer.
        /// </summary>
        /// <example>
        /// If min = 0 and max = 2, there is 1 in 3 we will get 0, a 1 in 3 we will get 1 and a 1 in 3 we will get 2.
        /// </example>
        /// <returns>
        /// the inclusive random number
        /// </returns>
	    public int getRandom(bool doNotUseRules = false)
	    {
	        if (doNotUseRules) return UnityEngine.Random.Range(min, max + 1);

	        return getRandom(randomRule);
	    }

        /// <summary>
        /// Gets a random number from this randomizer.
        /// </summary>
        /// <example>
        /// If min = 0 and max = 2, there is 1 in 3 we will get 0, a 1 in 3 we will get 1 and a 1 in 3 we will get 2.
        /// </example>
        /// <returns>
        /// the inclusive random number
        /// </returns>
	    public int getRandom(IRandomizerRule<int> rule)
	    {
	    	if(!rule.hasNumbersLeft())
	    		throw new Exception("No more numbers left, should use randomRule.Reset maybe?");
	    	
	    	int value = UnityEngine.Random.Range(min, max + 1);
	    	while(rule.IsBlocked(value))
	    		value = UnityEngine.Random.Range(min, max + 1);
	    	
	    	rule.addBlock(value);
	    	
	        return value;
	    }
	}
	
}
namespace SelbeRio.GameUtil.RandomizerRules
{
	public class SemiRandom : IRandomizerRule<int> {
	    int asked = 0;
	    int min = 0;
	    int max = 0;
	    private int lastBlock;

	    public SemiRandom(int min, int max)
	    {
	        this.min = min;
	        this.max = max;
	    }


	    public void Reset()
	    {
	        asked = min - 1;
	    }

	    public bool IsBlocked(int arg)
	    {
	        // The only number of a one-number range is never blocked.
	        return asked == arg && min != max;
	    }

	    public void addBlock(int arg)
	    {
	        asked = arg;
	        this.lastBlock = arg;
	    }

	    public int getLastBlock()
	    {
	        return lastBlock;
	    }

	    public void removeBlock(int arg)
	    {
	        Reset();
	    }


	    public bool hasNumbersLeft()
	    {
	        return true;
	    }
	    
	    public int getNumbersLeft()
	    {
	    	return int.MaxValue;
	    }
    }
}
namespace SelbeRio.Interface
{
    public class AudioPlayer : MonoBehaviour
    {
    	public GameObject backBtn;
    	public SimpleSpriteSequence image;
    	public Button playButton;
    	public Button stopButton;
    	public Button pauseButton;
    	
    	public Slider seekBar;
    	public Slider volume;
    	
    	private bool seeking = false;
    	
    	
    	private SelbeRio.Sound.SoundManager sManager;
        private SelbeRio.Sound.SoundClip mainClip;
        private SelbeRio.Sound.AudibleSound sound;
        
        private AudioClip rAudio;
        
        public static int globalIndex = 1;
        
        public void Start()
        {
        	sManager = SelbeRio.Sound.SoundManager.getInstance();
        	
        	image.setCurrentSpriteIndex(globalIndex-1);
        	
        	rAudio = Resources.Load<AudioClip > ("Songs/cap" + globalIndex);
        	
        	mainClip = sManager.addSound (rAudio, "VOICE");
        	
        	seekBar.maxValue = mainClip.Length;
        	
        	
        	Play();
        	
        	volume.onValueChanged.AddListener(doVolumeChange);
        	playButton.onClick.AddListener(Play);
        	pauseButton.onClick.AddListener(Pause);
        	stopButton.onClick.AddListener(Stop);
        	
        	backBtn.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += new SelbeRio.Events.GenericMouseEvent<GameObject>.MouseDelegate(this.goBack);
        }
        
        private void goBack(GameObject target, SelbeRio.Events.MouseEventType type) {
            SelbeRio.Interface.Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new SelbeRio.Interface.Events.NavigationEventParams(SelbeRio.Interface.Events.NavigationEventParams.EventType.START, SelbeRio.Interface.Events.NavigationEventParams.NavigationTargetType.CAPITOL, string.Empty));
        }
        
        private void sound_SoundComplete (SelbeRio.Sound.AudibleSound target)
        {
        	sound = null;
        	
        	playButton.gameObject.SetActive(true);
        	pauseButton.gameObject.SetActive(false);
        }
        
        public void Pause()
        {
        	if(sound == null)
        	{
        		resetButtons();
        		return;
        	}
        	
        	playButton.gameObject.SetActive(true);
        	pauseButton.gameObject.SetActive(false);
        	
        	sound.Pause();
        }
        
        public void Stop()
        {
        	if(sound == null)
        	{
        		resetButtons();
        		return;
        	}
        	
        	sound.Stop();
        	
        	sound = null;
        	
        	playButton.gameObject.SetActive(true);
        	pauseButton.gameObject.SetActive(false);
        }
        
        private void resetButtons()
        {
        	playButton.gameObject.SetActive(true);
        	pauseButton.gameObject.SetActive(false);
        }
        
        public void Play()
        {
        	if(sound == null)
        	{
        		sound = mainClip.Play();
        		volume.maxValue = 1f;
        		volume.value = Data.SaveDataManager.getInstance().MovieVolume;
        		
        		sound.ActualVolume = volume.value;
        		sound.SoundComplete += sound_SoundComplete;
        	}
        	else
        	{
        		sound.Play();
        	}
        	
        	playButton.gameObject.SetActive(false);
        	pauseButton.gameObject.SetActive(true);
        }
        
        private void doVolumeChange(float vol)
        {
        	if(sound != null)
        		sound.ActualVolume = vol;
        	
        	Data.SaveDataManager.getInstance().MovieVolume = vol;
        }
        
        void OnDestroy()
        {
        	if(rAudio != null)
        		Resources.UnloadAsset(rAudio);
        }
        
        public void Update()
        {
        	if(sound == null)
        	{
        		seeking = false;
        		seekBar.value = 0;
        		resetButtons();
        		return;
        	}
        	
        	if(!seeking)
        		seekBar.value = sound.Position;

        	if (Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == seekBar.gameObject)
                {
                    Debug.Log("should start seeking!");
                    seeking = true;
                }
            }

            if (Input.GetMouseButtonUp(0) && seeking)
            {
                Debug.Log("should stop seeking!");
                seeking = false;
                sound.Position = seekBar.value;

                if (pauseButton.gameObject.activeSelf)
                    sound.Play();
            }
        }
    }
    
    
    public class CapButton : InterfaceButton
    {
        private SelbeRio.Events.MouseEventSystem mouseEventSystem;
        private SpriteRenderer buttonRenderer;
        
        public bool isIntroOffline;

        private void Start()
        {
        	buttonRenderer = GetComponent<SpriteRenderer>();
        	
        	if(buttonRenderer != null)
        	{
        		if(gameObject.name == "cap1" || gameObject.name == "intro")
        		{
        			mouseEventSystem = gameObject.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>();
        	        SelbeRio.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        			mouseEventSystem.MouseEvent += HandleMouseEvent;
        		}
        		else
        		{
        			gameObject.GetOrAddComponent<_2dxFX_GrayScale>();
					mouseEventSystem = gameObject.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>();
    			    SelbeRio.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
					mouseEventSystem.MouseEvent += showDemoMessage;
        		}
        	} 
        	else
        	{
	            if(gameObject.name == "cap1" || gameObject.name == "intro")
	            {
	            	GetComponent<Button>().onClick.AddListener(openCap);
	            } else {
	            	GetComponent<Button>().onClick.AddListener(() => { showDemoMessage(); });
	            }
	        }
        }
        
        private void showDemoMessage(GameObject target, SelbeRio.Events.MouseEventType type)
        {
        	if (type == SelbeRio.Events.MouseEventType.CLICK)
        		showDemoMessage();
        }
        
        private void showDemoMessage()
        {
        	FindObjectOfType<MainInterface>().showDemoBox();
        }
        
        private void showBuyBox(GameObject target, SelbeRio.Events.MouseEventType type)
        {
        	if (type == SelbeRio.Events.MouseEventType.CLICK)
        	{
        		
        	}
        }

        private void HandleMouseEvent(GameObject target, SelbeRio.Events.MouseEventType type)
        {
            if (type == SelbeRio.Events.MouseEventType.CLICK)
            {
                openCap();
            }
        }

        void openCap()
        {
            if (gameObject.name != "intro")
            {
                InterfacePlayList.ActionList.currentChapterIndex = int.Parse(gameObject.name.Replace("cap", string.Empty)) - 1;
                InterfacePlayList.ActionList.currentChapter.Reset();
                
                Events.NavigationEventParams nParams = new Events.NavigationEventParams(Events.NavigationEventParams.EventType.START, Events.NavigationEventParams.NavigationTargetType.CAPITOL);
                Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(nParams);
            }
            else
            {
            	#if UNITY_ANDROID && !UNITY_EDITOR
					MovieConfig.MovieType mType = MovieConfig.MovieType.NORMAL;
					if(Application.isMobilePlatform && isIntroOffline) {
						mType = MovieConfig.MovieType.STREAMING_ASSETS;
					}
					MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, true, mType);
				#else
					MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, true);
				#endif
                
                Events.NavigationEventParams nParams = new Events.NavigationEventParams(Events.NavigationEventParams.EventType.START, Events.NavigationEventParams.NavigationTargetType.MOVIE);
                Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(nParams);
            }
        }
    }
}

namespace SelbeRio.Interface.CapitolInterface
{
    public class CapitolInterface : MonoBehaviour
    {
        public GameObject backButton;
        public Indicator indicator;
        public GameObject playButton;

        public GameObject[] capitols;

        public AudioClip[] capitolInterfaceSounds;
        

        private List<Element> lessonElements = new List<Element>();
        private List<Element> gameElements = new List<Element>();

        private Element _activeElement = null;
        public Element ActiveELement
        {
        	get
        	{
        		return _activeElement;
        	}
        	set
        	{
        		_activeElement = value;
                JumpTo();
            }
        }


        private void Start()
        {
            {
                GameObject capitol = capitols[InterfacePlayList.ActionList.currentChapterIndex];
                capitol.SetActive(true);

                foreach(Transform child in capitol.transform)
                {
                    Element element = child.gameObject.GetComponent<Element>();
                    if(element != null)
                    {
                        if (element.type == CapElementType.GAME)
                        {
                            gameElements.Add(element);
                        }
                        else 
                        {
                            lessonElements.Add(element);
                        }

                        element.gameObject.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += doElementClick;
                    }
                }

				Sound.SoundManager.getInstance().addSounds(capitolInterfaceSounds, Sound.SoundManager.getInstance().getLayerByName("VOICE"));

                SelectActive();
            }
            
            backButton.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += handleGoBack;
            playButton.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += handlePlay;
        }

        private void SelectActive()
        {
            InterfacePlayList.InterfaceAction action = InterfacePlayList.ActionList.currentChapter.CurrentAction;
            if (action == null || action.parseName() == null)
            {
                action = InterfacePlayList.ActionList.currentChapter.getActionAt(InterfacePlayList.ActionList.currentChapter.currentIndex - 1);
            }

            if (action == null)
            {
                ActiveELement = lessonElements[0];
            } else
            {
                foreach(Element lesson in lessonElements)
                {
                    if(lesson.isSameElementMetadata(action.parseName()))
                    {
                        ActiveELement = lesson;
                        return;
                    }
                }

                foreach (Element game in gameElements)
                {
                    if (game.isSameElementMetadata(action.parseName()))
                    {
                        ActiveELement = game;
                        return;
                    }
                }
            }
        }
 
		private void handleGoBack(GameObject target, SelbeRio.Events.MouseEventType type)
		{
			if(type == SelbeRio.Events.MouseEventType.CLICK)
			{
				Navigation.Navigator.getInstance().LoadLevel("Interface");
			}
		}
		
		protected virtual void handlePlay(GameObject target, SelbeRio.Events.MouseEventType type)
		{
			if(type == SelbeRio.Events.MouseEventType.CLICK)
			{
				InterfacePlayList.ActionList.currentChapter.setCurrentActionFromElement(ActiveELement);
		        InterfacePlayList.ActionList.currentChapter.ProccessAction(false);
			}
		}
        
        
        private void doElementClick(GameObject targetObject, SelbeRio.Events.MouseEventType type)
        {
        	if (type == SelbeRio.Events.MouseEventType.CLICK)
            {
	            Element element = targetObject.GetComponent<Element>();
	            ActiveELement = element;
	        }
	        
	        if(type == SelbeRio.Events.MouseEventType.DOUBLE_CLICK)
	        	handlePlay(targetObject, SelbeRio.Events.MouseEventType.CLICK);
        }
		
		private void JumpTo()
		{
		    indicator.gameObject.transform.position = ActiveELement.gameObject.transform.position;
		    indicator.UpdateIndicator(ActiveELement);
		}
		
		private void Update ()
		{
			
		}
	}
	
	public class Element : MonoBehaviour, IElement 
	{
	    public CapElementType type;
	    public int ElementID;
	    
	    public CapElementType getElementType ()
	    {
	        return type;
	    }

	    public int getElementID ()
	    {
	        return ElementID;
	    }

	    public bool isSameElementMetadata(IElement b)
	    {
	        if(b == null)
	        	return false;
	        return b.getElementID() == ElementID && b.getElementType() == type;
	    }
	}
	
	public abstract class Indicator : MonoBehaviour
	{
		
		public abstract void UpdateIndicator(Element interfaceElement);
	}
	
    public class InterfaceIndicator : Indicator
    {
    	public GameObject[] indicators;
    	
    	public override void UpdateIndicator(Element interfaceElement)
    	{
    		if(interfaceElement.type == CapElementType.GAME)
            {
            	indicators[0].SetActive(false);
            	indicators[1].SetActive(true);
            }
            else
            {
            	indicators[1].SetActive(false);
            	indicators[0].SetActive(true);
            }
    	}
    }
}

[ExecuteInEditMode]
public class CapButtonResolver : MonoBehaviour
{
    public void Awake()
    {
    	List<GameObject> capBtns = new List<GameObject>();
    	foreach(Transform child in gameObject.transform)
    	{
    		int rNum = 0;
    		if(int.TryParse(child.name, out rNum))
    		{
    			capBtns.Add(child.gameObject);
    		}
    	}
    	
    	DestroyImmediate(this);
    	
    	capBtns.Sort(compareNumberName);
    	
    	Debug.Log( ArrayUtils.ArrayToString(capBtns.ToArray()) );
    	
    	int g = 1;
    	
    	for(int i =0; i < capBtns.Count; i++)
    	{
    		SelbeRio.Interface.CapitolInterface.Element elem;
    		
    		GameObject go = capBtns[i];
    		
    		{
    			
    			elem = go.AddComponent<SelbeRio.Interface.CapitolInterface.Element>();

    			if (i == 0 || i % 2 == 0)
    			{
    				elem.type = SelbeRio.Interface.CapitolInterface.CapElementType.LESSON;
    				elem.ElementID = g;
    				
    				go.AddComponent<BoxCollider2D>();
    			}
    			else 
    			{
    				elem.type = SelbeRio.Interface.CapitolInterface.CapElementType.GAME;
    				elem.ElementID = g;
    				
    				go.AddComponent<CircleCollider2D>();
    				g++;
    			}
    		}
    	}
    }
    
    int compareNumberName(GameObject a, GameObject b)
    {
    	int num1 = int.Parse(a.name);
    	int num2 = int.Parse(b.name);
    	
    	if(num1 == num2)
    		return 0;
    	if(num1 < num2)
    	    return -1;
    	return 1;
    }
}

[System.Serializable]
public class CapitolList : SelbeRio.GameUtil.MultiDimensionalArray<SelbeRio.Interface.InterfacePlayList.InterfaceAction>
{
    public CapitolList(int size) : base(size)
    {}
    
    public CapitolList Clone()
    {
    	CapitolList clone = new CapitolList(elements.Length);
    	for(int i=0; i<elements.Length; i++)
    	{
    		SelbeRio.Interface.InterfacePlayList.InterfaceAction act = elements[i];
    		clone.elements[i] = new SelbeRio.Interface.InterfacePlayList.InterfaceAction(act.type, act.target, act.subType);
    	}
    	return clone;
    }
}
