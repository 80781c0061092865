/*
 * Starts the "Game" playlist clip on Awake, then counts waitDuration down each frame and raises
 * runStart once the time runs out. A levelRestart re-arms the countdown so the run starts again.
 */
using UnityEngine;
using TabTale;
using DarkTonic.MasterAudio;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class ShortIntro : MonoBehaviour 
    {        		
		public float waitDuration = 1f;
		private float _timer;
        		
		private VoidDelegate updater;

		private void Awake()
		{

            MasterAudio.TriggerPlaylistClip( "Game" );
            updater = CoreEventManager.IdleVoid;
			Initialize();
		}

		private void Initialize()
		{
			_timer = waitDuration;
			// Removing before adding keeps a single Tick in updater when a restart re-arms a
			// countdown that is still running.
			updater -= Tick;
			updater += Tick;
		}

		private void Start()
		{
			CoreEventManager.Events.levelRestart += OnLevelRestart;
		}        

		private void OnDestroy()
		{
			CoreEventManager.Events.levelRestart -= OnLevelRestart;
		}
        		
		private void Tick()
		{
			_timer -= Time.deltaTime;
            
			if(_timer <= 0)
			{                                
				updater -= Tick;                
				CoreEventManager.Events.runStart();				
			}
		}		

		private void Update()
        { 
            updater();
        }

		private void OnLevelRestart()
		{
			Initialize();
		}
    }    
}
