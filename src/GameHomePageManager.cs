/*
 * Declares a MonoBehaviour component that has no fields or behavior.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using TMPro;
using DG.Tweening;
using UnityEngine.Advertisements;

public class GameHomePageManager : MonoBehaviour
{
}
