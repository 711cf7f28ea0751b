/*
 * An amount held in two parts: stable, which persists, and fleeting, which purge methods zero.
 * Value is the sum of the two. Adding an int raises only stable, and subtracting spends fleeting
 * before stable.
 */
using UnityEngine;

public struct Resource {
    public int stable;
    public int fleeting;
    public ResourceType resourceType;

    public int Value {
        get {
            return this.stable + this.fleeting;
        }
    }

    /// <summary>
    /// Adds the parts separately and keeps the left side's resourceType.
    /// </summary>
    public static Resource operator +(Resource res, Resource add) {
        return new Resource() { stable = res.stable + add.stable, fleeting = res.fleeting + add.fleeting, resourceType = res.resourceType };
    }

    public static Resource operator +(Resource res, int stable) {
        return new Resource() { stable = res.stable + stable, fleeting = res.fleeting, resourceType = res.resourceType };
    }

    /// <summary>
    /// For example, stable 3 and fleeting 1 minus 2 gives fleeting 0 and stable 2. There is no
    /// floor, so callers such as RemoveResources check Value before subtracting.
    /// </summary>
    public static Resource operator -(Resource res, int value) {
        if(res.fleeting >= value) {
            res.fleeting -= value;
        }
        else {
            int valueRemaining = value;
            valueRemaining -= res.fleeting;
            res.fleeting = 0;
            res.stable -= valueRemaining;
        }
        return res;
    }

    public override string ToString() {
        return "[" + this.Value + "] s" + this.stable + ", f" + this.fleeting;
    }

}
