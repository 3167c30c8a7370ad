/*
 * Whenever its object becomes active, it removes the menu highlight by calling clearOptions on
 * MainScreen's menuControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
public class pnlCallerInitialization : MonoBehaviour
{
    void OnEnable()
    {
        menuControl _menuControl = GameObject.Find("MainScreen").GetComponent<menuControl>();
        _menuControl.clearOptions();
    }
}
