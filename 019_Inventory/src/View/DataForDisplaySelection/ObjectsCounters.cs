/*
 * Holds four fixed counts, one each for main pipes, main shafts, status pipes and status shafts;
 * the setters are private, so the counts never change after construction.
 */
namespace Inventory.View.DataForDisplaySelection {
  public class ObjectsCounters {
    public ObjectsCounters(int mainPipes, int mainShafts, int statusPipes, int statusShafts) {
      this.MainPipes = mainPipes;
      this.MainShafts = mainShafts;
      this.StatusPipes = statusPipes;
      this.StatusShafts = statusShafts;
    }

    public int MainPipes { get; private set; }
    public int MainShafts { get; private set; }
    public int StatusPipes { get; private set; }
    public int StatusShafts { get; private set; }
  }
}
