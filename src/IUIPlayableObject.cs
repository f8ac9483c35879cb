/*
 * Declares an interface with play and reset calls, three coroutine steps, a processing check and a
 * sprite-sheet player getter.
 */
using System.Collections;
using UnityEngine;

public interface IUIPlayableObject {
    bool IsProcessing();

    void Play();

    void ReInit();

    IEnumerator On();

    IEnumerator Off();

    IEnumerator ForceOff();

    SpriteSheetGroupPlayer MyFirstSpPlayer();
}
