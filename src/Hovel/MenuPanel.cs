/*
 * Shows and hides UI panels through Animator triggers, with a static registry that lets one panel
 * hide the others when it is shown. Each panel joins the registry in Awake and leaves in
 * OnDestroy. Show, Hide, Toggle, showOnStart and the Escape key all end in SetVisible, which acts
 * only when visibility actually changes.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;



namespace Hovel{
	
	public class MenuPanel : MonoBehaviour
	{
		
		public bool hideOthers = true;
		public bool hideByOthers = true;
		
		public GameObject target;
		public bool showOnStart;
		public bool showOnPause;
		/// <summary>
		/// Starts false, so every panel counts as hidden until first shown, whatever its state in
		/// the scene.
		/// </summary>
		private bool isVisible;
		
		/// <summary>
		/// Shared by every panel. A panel joins once, in Awake, and leaves when destroyed.
		/// </summary>
		private static List<MenuPanel> menuPanels = new List<MenuPanel>();
		
		void Awake(){
			if (!menuPanels.Contains(this))
			{
				menuPanels.Add(this);
			}
		}
		
		void OnDestroy(){
			menuPanels.Remove(this);
		}
		
		void Start () {
			if (showOnStart) {
				// Goes straight to SetVisible rather than Show, so other panels stay as they are
				// at start.
				SetVisible(showOnStart);
			}
			
		}

		public void Show(){

			SetVisible(true);

			if (hideOthers)
			{
				foreach (var menu in menuPanels)
				{
					if (menu != this && menu.hideByOthers)
					{
						menu.Hide();
					}
				}
			}
		}

		public void Hide(){
			SetVisible(false);
		}
		
		public void Toggle(){
			
			if(!isVisible){
				Show();
			}
			else{
				Hide();
			}
		}
		
		public void SetVisible(bool visible){
			
			if (target == null) {
				target = gameObject;
			}

			// Returning before the triggers means repeated calls with the same value don't refire
			// Show or Hide animations.
			if (isVisible == visible)
				return;
			isVisible = visible;
			
			Animator[] anim = target.GetComponentsInChildren<Animator>();
			
			// Only a raycaster on target itself is switched, so a hidden panel stops taking UI
			// clicks.
			var raycaster = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
			if (raycaster) {
				raycaster.enabled = visible;
			}
			foreach(var a in anim){
				if (a){
					if(visible)
						a.SetTrigger("Show");
					else
						a.SetTrigger("Hide");
				}
			}
		}
		
		public IEnumerator _SetVisible(bool visible, float time){
			
			var start = Time.realtimeSinceStartup;
			
			while(Time.realtimeSinceStartup < start + time){
				__SetVisible(visible);
				yield return null;
			}
			
		}
		
		public void __SetVisible(bool visible){
			
			if (target == null) {
				target = gameObject;
			}
			
		}
		
		void OnApplicationPause(bool pauseStatus) {
		}
		
		void Update(){
			
			// Escape opens the panel only while time scale is exactly 1; at 0 or any other scale
			// it does nothing.
			if (showOnPause && Time.timeScale == 1 && Input.GetKeyDown(KeyCode.Escape)){
				Show();
			}
		}


	}
	
}
