/*
 * Value types that hold an int or a float as two wider parts, a random offset and the remainder,
 * so the plain number never sits in one field; the getter returns their sum. Implicit conversions
 * both ways let them stand in for int and float, and equality and hashing go through the summed
 * value, not the parts.
 */
using UnityEngine;
using System.Collections.Generic;
public struct int_
{
    readonly static int_ zero_ = new int_(0);
    public static int_ ZERO { get { return zero_; } }

    long v1;
    long v2;

    public int_(int value)
    {
        v1 = ExClass.RandomBetweenMeFrom0(999);
        // Example: storing 42 with an offset of 500 leaves v2 at -458, and the getter returns 500
        // + -458 = 42.
        v2 = value - v1;
    }

    public int value
    {
        set
        {
            // Every set draws a new offset, here 0 to 998, so the same value is stored differently
            // each time.
            v1 = UnityEngine.Random.Range(0, 999);
            v2 = value - v1;
        }
        get
        {
            return (int)(v1 + v2);
        }
    }


    public static implicit operator int_(int value)
    {
        return new int_(value);
    }

    public static implicit operator int(int_ custom)
    {
        return custom.value;
    }

    public override string ToString()
    {
        return value.ToString();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        return value.Equals(obj is int_ ? (int)(int_)obj : obj);
    }

    public override int GetHashCode()
    {
        return EqualityComparer<int>.Default.GetHashCode(this.value);
    }
}

public struct float_
{
    readonly static float_ zero_ = new float_(0.0f);
    public static float_ ZERO { get { return zero_; } }

    double v1;
    double v2;

    public float_(float value)
    {
        // The float overload of Random.Range can return 999 itself; the sum is computed in double
        // and cast back to float.
        v1 = Random.Range(0.0f, 999.0f);
        v2 = value - v1;
    }

    public float value
    {
        set
        {
            v1 = UnityEngine.Random.Range(0, 999);
            v2 = value - v1;
        }
        get
        {
            return (float)(v1 + v2);
        }
    }

    public static implicit operator float_(float value)
    {
        return new float_(value);
    }

    public static implicit operator float(float_ custom)
    {
        return custom.value;
    }

    public override string ToString()
    {
        return value.ToString();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        return value.Equals(obj is float_ ? (float)(float_)obj : obj);
    }

    public override int GetHashCode()
    {
        return EqualityComparer<float>.Default.GetHashCode(this.value);
    }
}
