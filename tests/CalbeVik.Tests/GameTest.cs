using Newtonsoft.Json.Linq;

namespace CalbeVik.Tests
{
    // A registered user who opened a game from the hub; the game is left with the back button.
    public abstract class GameTest : PhoneTest
    {
        protected string uid;
        protected JToken User => Store["Users"][uid];
        protected abstract string Tile { get; }

        protected string OpenGame(int startPoints = 100)
        {
            Start();
            Do("tap AppRegister");
            uid = App.UID;
            if (startPoints != 100)
            {
                EditStore(s => s["Users"][uid]["GamPnt"] = startPoints);
                Start();
                Do("tap Btn_Login");
            }
            return Do("tap " + Tile);
        }

        // The level's time passes on the app's clock.
        protected string TimeRunsOut(int seconds = 31)
        {
            App.SDT = App.SDT.AddSeconds(seconds);
            return Do("wait 1.5");
        }

        public override void Dispose()
        {
            Do("back");
            base.Dispose();
        }
    }
}
