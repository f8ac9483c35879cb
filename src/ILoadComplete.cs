/*
 * Declares an interface exposing a single read-only IsLoadComplete flag.
 */
using UnityEngine;

public interface ILoadComplete {
    bool IsLoadComplete { get; }
}
