/*
 * Declares a one-method interface whose implementers are called through FixUpdateMe.
 */
using UnityEngine;

public interface IFixUpdatable {
    void FixUpdateMe();
}
