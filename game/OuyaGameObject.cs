/*
 * Unity component holding inspector-set developer and product settings, plus a static InputData
 * string whose getter and setter share one field across all instances.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

public class OuyaGameObject : MonoBehaviour {
	
	public string DEVELOPER_ID = "00000000-0000-0000-0000-000000000000";
	public bool debugOff = false;
	
	public string[] Purchasables = new string[] { 
		"long_sword",
		"sharp_axe",
		"__DECLINED__THIS_PURCHASE" 
	};

	[HideInInspector]
	private static string m_inputData = null;
	public static string InputData
	{
		get { return m_inputData; }
		set { m_inputData = value; }
	}
}
