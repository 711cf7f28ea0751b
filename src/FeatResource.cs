/*
 * One typed amount of feat resource, as passed to FeatResources.RemoveResource.
 */

public struct FeatResource {
    public ResourceType type;
    public int value;

    public override string ToString() {
        return this.type.ToString() + this.value;
    }
}
