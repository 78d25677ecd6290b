using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CalbeVik.Pages
{
    // The members GamMasMind's view-model variant (OnAppearingVm and the ...Vm handlers) works with. The page plays
    // the game of its other parts; it starts none of these.
    public partial class GamMasMind
    {
        MasMindVm VMgmm = new MasMindVm();
        int scr;
        int IsSolid;
        bool nxtQsnB, QsnCompl, DemoTest;
        ImageButton ColBtn;
        MasMindSel sel = new MasMindSel();
        MasMindItm[] GameArr = Enumerable.Range(0, 4).Select(i => new MasMindItm()).ToArray();
        MasMindItm[] Qbt;
        ListView xGameQsn = new ListView();
        System.Timers.Timer CloseAWK;
        MasMindItm[] C_Hld;

        // A new question: a fresh secret row.
        Task NXTQstask(bool keep)
        {
            QsnCompl = false;
            if (!keep) VMgmm.NewQsn();
            return Task.CompletedTask;
        }

        Task MarkAnim(View view, bool BleErr) => view.ScaleTo(1, 250);

        // The row is scored: all right ends the question.
        async Task ChkAnim(MasMindItm[] row)
        {
            bool right = row != null && row.Select(i => i.Button_Text).SequenceEqual(VMgmm.obj.Select(i => i?.Button_Text));
            VMgmm.sfs = right;
            if (right) VMgmm.scr++;
            await xGameQsn.ScaleTo(1, 250);
        }

        void scrTim_Elapsed(object state) => LblLvLTim.Text = STls.minToSec(VMgmm.itmTim);

        // A colour can be chosen once: an earlier slot with it is cleared.
        void CheckDuplicate(string source, uint colour)
        {
            foreach (var itm in GameArr.Where(i => i.Button_Text == colour.ToString()))
                itm.Button_Shape = itm.Button_Text = itm.Button_color = "";
        }
    }

    public class MasMindItm
    {
        public string Button_Shape { get; set; }
        public string Button_Text { get; set; }
        public string Button_color { get; set; }
    }

    public class MasMindSel
    {
        public string Shape { get; set; }
        public string Color { get; set; }
        public string Text { get; set; }
    }

    public class MasMindVm
    {
        static readonly Random rnd = new Random();
        public int scr, cin, itmTim = 90;
        public bool sfs;
        public MasMindItm[] obj = new MasMindItm[4];
        public Dictionary<string, string> img = Enumerable.Range(0, 8).ToDictionary(i => i.ToString(), i => "MMG0" + i + ".png");
        public string[] clr = { "#7030A0", "#FFC000" };

        public async Task InIt()
        {
            scr = App.CurUsr.GamScr;
            cin = App.CurUsr.GamCin;
            NewQsn();
        }

        public void NewQsn()
        {
            obj = Enumerable.Range(0, 4).Select(i => rnd.Next(8).ToString())
                .Select(t => new MasMindItm { Button_Text = t, Button_Shape = img[t], Button_color = clr[0] }).ToArray();
        }
    }

    public static class STls
    {
        public static string minToSec(int seconds) => (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }

    public static class ErrorReport
    {
        public static void Report(Exception ex) => System.Diagnostics.Debug.WriteLine(ex);
    }
}
