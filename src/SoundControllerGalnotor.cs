/*
 * Subclass of SoundController that adds no members of its own.
 */
using UnityEngine;
public class SoundControllerGalnotor : SoundController
{	
}
