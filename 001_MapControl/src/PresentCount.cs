/// <summary>
/// ServerData-derived holder for a single integer count.
/// </summary>
public class PresentCount : ServerData {
    public int count { get; set; }

    public PresentCount() {
    }
}
