/*
 * Declares a one-method interface; TaskRunner implements it and registers with CorutineManager for
 * UpdateMe calls.
 */
using UnityEngine;

public interface IUpdatable {
    void UpdateMe ();
}
