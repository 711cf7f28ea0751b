/*
 * Holds the art, wisdom and science already paid toward one feat, each split into stable and
 * fleeting parts.
 */

public struct FeatResources {
    public Resource art;
    public Resource wisdom;
    public Resource science;

    /// <summary>
    /// Subtraction goes through Resource's minus operator, so fleeting is spent before stable; for
    /// a type other than ART, WISDOM or SCIENCE nothing changes.
    /// </summary>
    public void RemoveResource(FeatResource resource) {
        switch(resource.type) {
            case ResourceType.ART:
                this.art -= resource.value;
                break;
            case ResourceType.WISDOM:
                this.wisdom -= resource.value;
                break;
            case ResourceType.SCIENCE:
                this.science -= resource.value;
                break;
        }
    }

    /// <summary>
    /// Counts fleeting as well as stable, so a type paid only with fleeting stops counting once the
    /// fleeting part is purged.
    /// </summary>
    public bool HasResourceOfType(ResourceType resourceType) {
        switch(resourceType) {
            case ResourceType.ART:
                return this.art.Value > 0;
            case ResourceType.WISDOM:
                return this.wisdom.Value > 0;
            case ResourceType.SCIENCE:
                return this.science.Value > 0;
        }
        return false;
    }

    /// <summary>
    /// Zeroes both parts of all three types and leaves resourceType untouched.
    /// </summary>
    public void Clear() {
        this.art.stable = 0;
        this.wisdom.stable = 0;
        this.science.stable = 0;
        this.art.fleeting = 0;
        this.wisdom.fleeting = 0;
        this.science.fleeting = 0;
    }

    /// <summary>
    /// This total is what Field's Add methods subtract from the feat's Cost to find how much is
    /// still owed.
    /// </summary>
    public int GetTotalResources() {
        return this.art.Value + this.wisdom.Value + this.science.Value;
    }

    public override string ToString() {
        return "Art " + this.art.Value + "[" + this.art.stable + "," + this.art.fleeting + "]\n" +
               "Science " + this.science.Value + "[" + this.science.stable + "," + this.science.fleeting + "]\n" +
               "Wisdom" + this.wisdom.Value + "[" + this.wisdom.stable + "," + this.wisdom.fleeting + "]\n";
    }
}
