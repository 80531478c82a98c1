using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour {

	public const string EVENT_PROJECTILE_TURN_COMPLETE = "projectileturncomplete"; // when projectile motion is complete (thrown and stopped) and when is not being dragged around
	public const string EVENT_PROJECTILE_CHANGED = "projectilechanged"; // new projectile was added
	public const string EVENT_STATE_CHANGED = "statechanged"; // instance of GameManager.state has been changed, you can access it in your subscribing function
	public const string EVENT_PROJECTILE_DROPPED_INSIDE = "projectiledroppedinside";
	public const string EVENT_PROJECTILE_COLLIDED = "projectilecollided";
	public const string EVENT_PROJECTILE_LOST = "projectilelost"; // projectile has got lost (outside camera)
	public const string EVENT_PROJECTILE_POWER = "projectilepower"; // a signal to happen after the particular time that was given after the projectile is thrown and idle
	public const string EVENT_DRAGGING_PROJECTILE_DOWN = "draggingprojectiledown";
	public const string EVENT_DRAGGING_PROJECTILE_UP = "draggingprojectileup";
	public const string EVENT_LOADING_LEVEL = "loadinglevel";
	
	public const string STATE_IDLE = "idle"; // this is introductory state
	public const string STATE_WAITING_TO_THROW = "waitingtothrow"; // projectile is waiting for user to touch it
	public const string STATE_PROJECTILE_DRAGGING = "projectiledragging"; // projectile is being dragged around
	public const string STATE_THROWN = "thrown"; // projectile has been thrown and is without any control by the user, also its a state of everythng that is currently moving after the event happened
	public const string STATE_WAITING_FOR_NEXT_PROJECTILE = "waitingfornextprojectile"; // waiting for the next projectile
	public const string STATE_GAMEOVER = "gameover"; // all projectiles have been used to no target was completed
	public const string STATE_LEVEL_COMPLETE = "levelcomplete"; // target was complete, 
	public const int SCORE_TARGET_DROP = 50;
	public static int SCORE_STAR_PROJECTILE_DROP = 0;
	
	public static GameManager instance; // singleton instance
	
	public LevelDataObject levelData; // LevelDataObject containing level data
	public GlobalAudioDataObject globalSounds; // containing global sounds for the game

	// to hold some information on our current objects while checking objects
	[HideInInspector]
	public GameObject currentProjectile;
	
	[Space(20)]
	public GameObject catapult;
	public GameObject catapultBack;
	public GameObject catapultFront;
	public Transform catapultProjectileTransform;
	[HideInInspector]
	public GameObject projectileBoundsChecker;
	public GameObject cameraContainer; // camera container
	[HideInInspector]
	public Camera cam; // camera
	
	public GameObject[] splatterPrefabs; //different type of splatters
	public GameObject groundSplatterPrefab;
	
	[HideInInspector]
	public string state; // current state of the game
	[HideInInspector]
	public List<Transform> closets;	// to maintain closets	
	List<GameObject> objectsToTrack; // this is to keep track of objects and see if all movable objects have stopped moving and if this particular projectile-turn should be complete currently, this objectsToTrack list contains only operable objects, such as projectile, closet.
	
	
	int levelTimeMax=500;
	int levelTimeMin=50;
	float levelTimeCounter;
	
	// Use this for initialization
	void Awake () {
		// Only the first instance becomes the singleton, but the rest of Awake still runs on any
		// later one.
		if (instance == null)
		{
			instance = this;
		}
		CommonVars.Init();
		CommonVars.startedPlaying=true;
		CommonVars.Save();
		cam = cameraContainer.GetComponentInChildren<Camera>();
		objectsToTrack = new List<GameObject>();
		state = STATE_IDLE;
		
		// Each drop adds ceil(100 / projectile count) star points, e.g. 3 projectiles give 34
		// each, so dropping all of them gives at least 100.
		SCORE_STAR_PROJECTILE_DROP = Mathf.CeilToInt(100f/levelData.projectiles.Length);
	}

	void Start()
	{		
		StartCoroutine(WaitAndStart());
		SoundManager.instance.StopMusic(2);
		int levelNumber = CommonVars.GetChronologicalLevelNumber(levelData.GetThemeAsInt(), levelData.level);
		Debug.Log("Fabric analytics level start = "+levelNumber);	
		Fabric.Answers.Answers.LogLevelStart(levelNumber.ToString(), null);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{			
			var tutorialView = Object.FindObjectOfType<TutorialUI>();
			if (tutorialView != null && tutorialView.gameObject.activeInHierarchy)
			{
				tutorialView.Close();
				return;
			}
			ShowExitPrompt();
		}
		// Time bonus falls by 4 points a second from 500 to a floor of 50 and is added to the
		// score on a win.
		levelTimeCounter-=Time.deltaTime*4;
		levelTimeCounter=Mathf.Clamp(levelTimeCounter, levelTimeMin, levelTimeMax);
	}
	
	public void ShowExitPrompt()
	{
		Canvas canvas = FindObjectOfType<Canvas>();
		// The prompt is found among inactive children too, because it is hidden until shown.
		ExitPrompt prompt = canvas.GetComponentsInChildren<ExitPrompt>(true)[0];
		prompt.gameObject.SetActive(true);
		SetPaused(true);
	}
	
	public void HideExitPrompt()
	{
		ExitPrompt prompt = FindObjectOfType<ExitPrompt>();
		prompt.gameObject.SetActive(false);
		SetPaused(false);
	}
	
	bool paused;
	public bool inputBlockedByCanvasUI;
	public void SetPaused(bool status)
	{
		if (status)
		{
			paused=true;
			// timeScale 0 also stops WaitForSeconds coroutines and Time.deltaTime-based movement
			// until unpaused.
			Time.timeScale=0;
		}
		else
		{
			paused = false;
			Time.timeScale=1;
		}
	}
	
	public bool IsPaused()
	{
		return paused;
	}
	
	// this to wait and give time to make everything available for other script in their Start() function.	
	IEnumerator WaitAndStart()
	{
		CommonVars.levelData =null;
		CommonVars.levelScore=0;
		CommonVars.starScore=0;
		yield return new WaitForSeconds(1); // adding some time so that everything gets initialized properly before the first ball is thrown
		
		ChangeState(STATE_WAITING_FOR_NEXT_PROJECTILE);
		levelTimeCounter = levelTimeMax;	
	}
	
	// sdding or removing objects to track
	public void Track(GameObject g)
	{
		objectsToTrack.Add(g);
	}	
	public void UnTrack(GameObject g)
	{
		objectsToTrack.Remove(g);		
		
		// The turn ends only in the thrown state, once the last tracked moving object stops.
		if(objectsToTrack.Count<=0 && state == STATE_THROWN)
		{
			EventManager.TriggerEvent(EVENT_PROJECTILE_TURN_COMPLETE);
			ChangeState(STATE_WAITING_FOR_NEXT_PROJECTILE); // all objects have stopped moving
		}
	}
	
	// called from closets start function to note all closets currently in data
	public void SetAsTarget(Transform t)
	{
		closets.Add(t);
		// Closets are re-sorted by x on every add, so fill counts go left to right by index;
		// levelData.targetFillCounts needs at least as many entries as closets.
		List<Transform> xSortedClosets = closets.OrderBy(c=>c.position.x).ToList();
		for (int i=0; i<xSortedClosets.Count; i++)
		{
			xSortedClosets[i].GetComponent<Closet>().maxFillCount = levelData.targetFillCounts[i];
		}
	}
	public void RemoveAsTarget(Transform t)
	{
		closets.Remove(t);
	}
	
	
	// all functions related to changing of state and waiting for some time before changing they are below	
	public void ChangeState(string toState)
	{		
		// Setting the current state again is ignored, so no event fires.
		if (toState==state)
			return;		
		state=toState;
		EventManager.TriggerEvent(EVENT_STATE_CHANGED);
		
		switch(state)
		{
			case STATE_LEVEL_COMPLETE:
				StartCoroutine(WaitAndSwitchToLevelComplete());
				break;
			case STATE_GAMEOVER:
				StartCoroutine(WaitAndSwitchToGameOver());
				break;
		}
		
	}
	
	// called by catapult to show a thread when a new projectile is waiting to be thrown
	public void ShowCatapultThread()
	{
		StartCoroutine(WaitAndShowCatapultThread());
	}
	
	IEnumerator WaitAndShowCatapultThread()
	{
		yield return new WaitForSeconds(.2f);
		catapult.GetComponent<Transform>().Find("thread").gameObject.SetActive(true);
	}
	
	// called before state is changed to waitingtothrow to remove this thread
	public void HideCatapultThread()
	{
		catapult.GetComponent<Transform>().Find("thread").gameObject.SetActive(false);
	}
	
	// creates the next projectile at the given position and sends it to the catapult
	public void UseProjectile(ProjectileDataObject data, Vector3 pos)
	{
		ChangeState(STATE_WAITING_TO_THROW);
		
		currentProjectile = Instantiate(data.prefab);		
		currentProjectile.GetComponent<Transform>().position = pos;
		
		// just to make sure all events have happened, such as Awake() and Start() function calls.
		currentProjectile.GetComponent<ProjectileMoveToCatapult>().enabled = true; 		
		
		EventManager.TriggerEvent(EVENT_PROJECTILE_CHANGED);
	}
	
	public void AllProjectilesUsed()
	{
		// Winning needs at least the first star marker after all projectiles are used.
		if (CommonVars.starScore>=levelData.starScoreMarkers[0])
		{
			StartCoroutine(WaitAndSwitchToLevelComplete());
		}
		else
		{
			StartCoroutine(WaitAndSwitchToGameOver());
		}
	}
	
	public void CheatAndWin()
	{
		CommonVars.starScore = levelData.starScoreMarkers[2];
		CommonVars.levelScore = SCORE_TARGET_DROP*levelData.projectiles.Length;
		AllProjectilesUsed();
	}
	
	public void ProjectileDroppedSuccessfully()
	{
		
		CommonVars.levelScore+=SCORE_TARGET_DROP;
		CommonVars.starScore+=SCORE_STAR_PROJECTILE_DROP;
		
		EventManager.TriggerEvent(EVENT_PROJECTILE_DROPPED_INSIDE);
	}
	
	public void ProjectileCollided()
	{
		EventManager.TriggerEvent(EVENT_PROJECTILE_COLLIDED);
	}
	
	public void ProjectileOutOfBounds()
	{
		EventManager.TriggerEvent(EVENT_PROJECTILE_LOST);
	}
	
	IEnumerator WaitAndSwitchToGameOver()
	{
		ThemeLevelData themeLevel = new ThemeLevelData();
		themeLevel.theme = levelData.GetThemeAsInt();
		themeLevel.level = levelData.level;
		
		CommonVars.levelData = levelData; // set it in commonvars so that it can it other scene
		CommonVars.lastPlayedLevel = themeLevel; // 'cuz we need it on the level up screen		
		
		LogGameExit();
		
		yield return new WaitForSeconds(1);
		SoundManager.instance.PlaySingleSFX(globalSounds.levelFailSound, 1, 1);
		
		UnityEngine.SceneManagement.SceneManager.LoadScene("LevelFailed");
	}
	
	IEnumerator WaitAndSwitchToLevelComplete()
	{
		SoundManager.instance.PlaySingleSFX(globalSounds.levelWinSound, 1, 1);
		
		CommonVars.levelData = levelData; // set data in commonvars so that it can be read from LevelUp screen		
		// The time bonus goes into the score before analytics logs it and the LevelUp scene reads
		// it.
		CommonVars.levelScore += Mathf.RoundToInt(levelTimeCounter);
		CommonVars.UpdateLevelData(levelData.GetThemeAsInt(), levelData.level);
		
		int levelNumber = CommonVars.GetChronologicalLevelNumber(levelData.GetThemeAsInt(), levelData.level);
		
		Debug.Log("Fabric analytics level end = "+levelNumber);				
		Fabric.Answers.Answers.LogLevelEnd(levelNumber.ToString(), CommonVars.levelScore, true, null);
		yield return new WaitForSeconds(1);
		
		UnityEngine.SceneManagement.SceneManager.LoadScene("LevelUp");	
	}
	
	public void LogGameExit()
	{
		int levelNumber = CommonVars.GetChronologicalLevelNumber(levelData.GetThemeAsInt(), levelData.level);
		Dictionary<string, object> customAttributes = new Dictionary<string, object>();
		customAttributes.Add("level", levelNumber);
		Debug.Log("Fabric analytics custom level failed = "+levelNumber);
		customAttributes.Add("score", CommonVars.levelScore);
		Fabric.Answers.Answers.LogCustom("LevelFailed", customAttributes);	
	}
	
	void ClearAll()
	{
		closets.Clear();
		objectsToTrack.Clear();
	}
	
	
}
