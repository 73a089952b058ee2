/*
 * Holds sign board text that is filled in the inspector: string lists for Alden, Yaya and
 * Lolanidora's win, lose and timeout results, plus paired message and response entries. Static
 * getters read the string lists from one registered instance.
 */
using UnityEngine;
using System;

public class SignBoardManager : MonoBehaviour 
{
	static SignBoardManager instance = null;
	public static SignBoardManager Instance { get { return instance; } }
	public string[] aldenStrings;
	public string[] yayaStrings;
	public string[] lolanidoraWinStrings;
	public string[] lolanidoraLoseStrings;
	public string[] lolanidoraTimeoutStrings;
	public SignBoardAlden[] signBoardAlden;
	public SignBoardYaya[] signBoardYaya;

	public static string[] AldenStrings { get { return instance.aldenStrings; } }
	public static string[] YayaStrings { get { return instance.yayaStrings; } }
	public static string[] LolanidoraWinStrings { get { return instance.lolanidoraWinStrings; } }
	public static string[] LolanidoraLoseStrings { get { return instance.lolanidoraLoseStrings; } }
	public static string[] LolanidoraTimeoutStrings { get { return instance.lolanidoraTimeoutStrings; } }

	[Serializable]
	public class SignBoardAlden
	{
		public string aldenMessage;
		public string yayaResponse;
	}

	[Serializable]
	public class SignBoardYaya
	{
		public string yayaMessage;
		public string aldenResponse;
	}

	void Awake ()
	{
		// The static getters dereference instance, so reading them before any Awake has run
		// throws. If several managers exist, the last one to wake replaces the others.
		instance = this;
	}
}
