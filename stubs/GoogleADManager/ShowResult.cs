// Stand-in for devpirates.Unity.Utils.GoogleADManager: only its ShowResult is used; no ad is ever shown here
// (the game's DummyHelper answers Failed).
namespace devpirates.Unity.Utils.GoogleADManager
{
    public enum ShowResult { Finished, Skipped, Failed }
}
