namespace CalbeVik.Pages
{
    // What GamBugSweeper2's timed round uses and its parts don't declare.
    public partial class GamBugSweeper2
    {
        // The difficulty chosen for the next round: 0 hard, 1 super hard.
        static int Value;
        int badTapCount;
        double valDob;
        readonly GameTimer C1TmrGme = new GameTimer();
    }
}
