/*
 * Main menu handlers that write FlickGame's static settings (game mode, double kick, sound) before
 * loading the Game scene, and mute or restore the menu's audio sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu : MonoBehaviour {

	[SerializeField]
	private List<AudioSource> audioSources;
	[SerializeField]
	private UISprite banSprite;
	[SerializeField]
	private GameObject helpRoot;

	private List<float> soundVolumes = new List<float>();

	public void OnOffSound()
	{
		FlickGame.stSoundOn = !FlickGame.stSoundOn;
		banSprite.gameObject.SetActive(!FlickGame.stSoundOn);
		for(int i = 0; i < audioSources.Count; i++) {
			audioSources[i].volume = (FlickGame.stSoundOn ? soundVolumes[i] : 0);
		}
		NGUITools.soundVolume = FlickGame.stSoundOn ? 1 : 0;
	}

	public void HowToPlay()
	{
		helpRoot.SetActive(true);
	}

	public void CloseHowToPlay()
	{
		helpRoot.SetActive(false);
	}

	public void LoadDoubleKickMode()
	{
		// Double kick reuses mode 0, so it also counts shots the way kick attack does.
		FlickGame.stGameMode = 0;
		FlickGame.stDoubleKick = true;
		Application.LoadLevel("Game");
	}

	public void LoadTimeAttackMode()
	{
		FlickGame.stGameMode = 1;
		FlickGame.stDoubleKick = false;
		Application.LoadLevel("Game");
	}

	public void LoadKickAttackMode()
	{
		FlickGame.stGameMode = 0;
		FlickGame.stDoubleKick = false;
		Application.LoadLevel("Game");
	}

	void Start() {
		// Original volumes are recorded once, in the same order as audioSources, so OnOffSound can
		// restore each source by index after muting.
		for(int i = 0; i < audioSources.Count; i++) {
			soundVolumes.Add(audioSources[i].volume);
			audioSources[i].volume = (FlickGame.stSoundOn ? soundVolumes[i] : 0);
		}
		banSprite.gameObject.SetActive(!FlickGame.stSoundOn);
	}

	void Update() {
	}
}
