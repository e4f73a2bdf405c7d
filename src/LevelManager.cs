/*
 * Gathers the Level children of this object and keeps the current level in a static field shared
 * by every instance, announcing each change through onChanged.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : Manager<LevelManager> {
	
	public delegate void OnChangedHandler(Level level);
	public static event OnChangedHandler onChanged;
	
	static Level current;
	public List<Level> levels = new List<Level>();
	
	void Init(){
		_InitChildren();
	}
	
	public void _InitChildren(){
		// Inactive children are searched too, so an inactive isCurrent level can still become
		// current, but only active, enabled levels join the list. Without a flagged level, the
		// first listed one is used.
		Level[] lvls = GetComponentsInChildren<Level>(true);
		foreach(Level l in lvls){
			if(l.gameObject.activeSelf && l.enabled){
				levels.Add(l);
			}
			
			if(current == null && l.isCurrent){
				SetCurrent(l);
			}
		}
		
		if(current == null && levels.Count > 0){
			SetCurrent(levels[0]);
		}
	}
	
	public void LoadLevel(){
		Level.current.Load();
	}
	
	public void SetCurrent(Level level){
		current = level;
		Debug.Log("Level Changed: " + current.name);
		
		if(onChanged != null){
			onChanged(level);
		}
	}
	
	public Level GetCurrent(){
		return current;
	}
	
	public int GamesPlayed(){
		int plays = 0;
		foreach (Level l in levels) {
			plays += l.GamesPlayed();
		}
		return plays;
	}
}
