using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CalbeVik.Models;
using Firebase.Database;
using Firebase.Database.Query;
using Newtonsoft.Json.Linq;

namespace CalbeVik.Helpers
{
    public class FirebaseHelper
    {
        readonly FirebaseClient firebase = new FirebaseClient("https://calbevik.firebaseio.example/");

        //--- Counter obfuscation: each counter is a sign and ten digits, each digit through CntKey.
        const string CntKey = "KQZMXRVTWB";
        const int CntLen = 11;

        public async Task<bool> GetCurAppSettings()
        {
            try
            {
                App.CurApp = await firebase.Child("AppSet").OnceSingleAsync<AppSet>();
                return App.CurApp != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> AddUser(User user)
        {
            try
            {
                await firebase.Child("Users").Child(user.Uid).PutAsync(user);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The user record, with its checked counters (Uidv, Uidu) decoded into GamPntL, GamCinL, WtcAdsL, WtcAdsPL.
        public async Task<User> GetUser(string uid)
        {
            try
            {
                User usr = await firebase.Child("Users").Child(uid).OnceSingleAsync<User>();
                if (usr == null) return null;
                Enc EC = await DecStrtoNbrInp(uid, usr.Uidv);
                Enc TC = await DecStrtoNbrInp(uid, usr.Uidu);
                usr.GamPntL = EC.GamPntL.ToString();
                usr.GamCinL = EC.GamCinL.ToString();
                usr.WtcAdsL = EC.WtcAdsL.ToString();
                usr.WtcAdsPL = TC.GamPntL.ToString();
                return usr;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<UserID> GetUserLock(string uid)
        {
            try
            {
                return await firebase.Child("UsersLock").Child(uid).OnceSingleAsync<UserID>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Brings a record of an older app version up to date: its checked counters from its counters, UpdUsr = 1.
        public async Task<bool> UpdateAllUser(string uid)
        {
            try
            {
                User usr = await firebase.Child("Users").Child(uid).OnceSingleAsync<User>();
                if (usr == null) return false;
                await firebase.Child("Users").Child(uid).PatchAsync(new
                {
                    Uidv = await EncCnt(uid, usr.GamPnt + usr.GamPntUsd, usr.GamCin, usr.WtcAds),
                    Uidu = await EncCnt(uid, usr.WtcAdsP, usr.WtcAdsP, usr.WtcAdsP),
                    UpdUsr = 1
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // One field of the user record; the value is the text of the field's type.
        public async Task<bool> UpdateUser(string uid, string fieldName, string value)
        {
            try
            {
                Type typ = typeof(User).GetProperty(fieldName).PropertyType;
                object val = Convert.ChangeType(value, typ, CultureInfo.CurrentCulture);
                await firebase.Child("Users").Child(uid).PatchAsync(new JObject { [fieldName] = JToken.FromObject(val) });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The counters of App.CurUsr, and their checked copy (Uidv, Uidu) from App.CUL.
        public async Task<bool> UpdateUserGamPntCin(string uid)
        {
            try
            {
                User u = App.CurUsr;
                await firebase.Child("Users").Child(uid).PatchAsync(new
                {
                    u.GamPnt, u.GamPntErn, u.GamPntUsd, u.GamPntPrm, u.GamPntHis, u.GamPntLck, u.GamScr,
                    u.GamCin, u.GamCinP, u.GamCinS, u.GamCinUsd, u.GamCinHis, u.WtcAds, u.WtcAdsP, u.WtcAdsPHis,
                    u.WAG00, u.WAG01, u.WAG02, u.WAG03, u.WAG04, u.WAG05, u.WAG06, u.WAG07, u.WAG08, u.WAG09,
                    Uidv = await EncCnt(uid, App.CUL.GamPntL, App.CUL.GamCinL, App.CUL.WtcAdsL),
                    Uidu = await EncCnt(uid, App.CUL.WtcAdsPL, App.CUL.WtcAdsPL, App.CUL.WtcAdsPL)
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The profile fields the user edits.
        public async Task<bool> UpdateUserPrs(string uid)
        {
            try
            {
                User u = App.CurUsr;
                await firebase.Child("Users").Child(uid).PatchAsync(new { u.Nam, u.UsrEml, u.Mob, u.Add, u.PrsUpd, u.Lng });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //--- Voucher catalogue under CusVch/VchId; the users' vouchers under UsrVch/Uid/VchUnq.
        public async Task<List<CusVch>> GetAllCusVch(int vchTyp, int vchSts)
        {
            try
            {
                var vchs = await firebase.Child("CusVch").OnceAsync<CusVch>();
                return vchs.Select(v => v.Object).Where(v => v.VchTyp == vchTyp && v.VchSts == vchSts).ToList();
            }
            catch (Exception)
            {
                return new List<CusVch>();
            }
        }

        public async Task<CusVch> GetCusVch(int vchId, int vchTyp)
        {
            try
            {
                CusVch vch = await firebase.Child("CusVch").Child(vchId.ToString()).OnceSingleAsync<CusVch>();
                return vch != null && vch.VchTyp == vchTyp ? vch : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> AddUsrVch(UsrVch vch)
        {
            try
            {
                await firebase.Child("UsrVch").Child(vch.Uid).Child(vch.VchUnq).PutAsync(vch);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The signed-in user's vouchers of a type, from status vchSts on (1 requested, 2 delivered).
        public async Task<List<UsrVch>> GetAllUsrVch(int vchTyp, int vchSts)
        {
            try
            {
                var vchs = await firebase.Child("UsrVch").Child(App.UID).OnceAsync<UsrVch>();
                return vchs.Select(v => v.Object).Where(v => v.VchTyp == vchTyp && v.VchSts >= vchSts).ToList();
            }
            catch (Exception)
            {
                return new List<UsrVch>();
            }
        }

        //--- Help messages under HlpMsg/Uid/UnqId.
        public async Task<bool> AddHlpMsg(HlpMsg msg)
        {
            try
            {
                await firebase.Child("HlpMsg").Child(msg.Uid).Child(msg.UnqId).PutAsync(msg);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<List<HlpMsg>> GetUsrAllHlpMsg(string uid)
        {
            try
            {
                var msgs = await firebase.Child("HlpMsg").Child(uid).OnceAsync<HlpMsg>();
                return msgs.Select(m => m.Object).ToList();
            }
            catch (Exception)
            {
                return new List<HlpMsg>();
            }
        }

        // The messages of all users that wait for an answer.
        public async Task<List<HlpMsg>> GetAllPndHlpMsg()
        {
            try
            {
                var users = await firebase.Child("HlpMsg").OnceAsync<Dictionary<string, HlpMsg>>();
                return users.SelectMany(u => u.Object.Values).Where(m => m.MsgSts == 0).ToList();
            }
            catch (Exception)
            {
                return new List<HlpMsg>();
            }
        }

        public async Task<bool> UpdateUsrHlpMsg(string uid, string unqId, string reply)
        {
            try
            {
                await firebase.Child("HlpMsg").Child(uid).Child(unqId).PatchAsync(new { RplMsg = reply, MsgSts = 1 });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> DeleteUsrHlpMsg(string uid, string unqId)
        {
            try
            {
                await firebase.Child("HlpMsg").Child(uid).Child(unqId).DeleteAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //--- Gifts: one pending record per user in the collection target ("Gift" or "Won").
        public async Task<GftVch> GetGamGft(string uid, int gftTyp, string target)
        {
            try
            {
                GftVch gft = await firebase.Child(target).Child(uid).OnceSingleAsync<GftVch>();
                return gft != null && gft.GftTyp == gftTyp ? gft : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> DelGamGft(string uid, string target)
        {
            try
            {
                await firebase.Child(target).Child(uid).DeleteAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> UpdateUserLog(string uid, DateTime lstLog, string logTyp, int lstVer, string macAdd, string osVer,
            string locT, string locG, string cntCde)
        {
            try
            {
                await firebase.Child("Users").Child(uid).PatchAsync(new
                {
                    LstLog = lstLog, LogTyp = logTyp, LstVer = lstVer, MacAdd = macAdd, OSVer = osVer, LocT = locT, LocG = locG, CntCde = cntCde
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //--- Game data: questions under GamItm/GamNbr/ItmDef/ItmCde, levels under GamLvl/GLId.
        public async Task<List<GamItm>> GetGamItmes(int gamNbr, int itmDef)
        {
            try
            {
                var items = await firebase.Child("GamItm").Child(gamNbr.ToString()).Child(itmDef.ToString()).OnceAsync<GamItm>();
                return items.Select(i => i.Object).ToList();
            }
            catch (Exception)
            {
                return new List<GamItm>();
            }
        }

        public async Task<List<GamLvl>> GetGamLvls()
        {
            try
            {
                var lvls = await firebase.Child("GamLvl").OnceAsync<GamLvl>();
                return lvls.Select(l => l.Object).OrderBy(l => l.LvlNbr).ThenBy(l => l.QsnNbr).ToList();
            }
            catch (Exception)
            {
                return new List<GamLvl>();
            }
        }

        public async Task<string> Encr(string plain)
        {
            long n = Convert.ToInt64(plain);
            string s = (n < 0 ? "N" : "P") + Math.Abs(n).ToString("D10");
            return new string(s.Select(c => char.IsDigit(c) ? CntKey[c - '0'] : c).ToArray());
        }

        // Plain numbers of one or more tokens of Encr, separated by ",".
        public async Task<string> Decr(string cipher)
        {
            var nbrs = Enumerable.Range(0, cipher.Length / CntLen).Select(i =>
            {
                string t = cipher.Substring(i * CntLen, CntLen);
                long n = long.Parse(new string(t.Skip(1).Select(c => (char)('0' + CntKey.IndexOf(c))).ToArray()));
                return (t[0] == 'N' ? -n : n).ToString();
            });
            return string.Join(",", nbrs);
        }

        // The three counters of a Uidv/Uidu text; zeros when it can't be read.
        public async Task<Enc> DecStrtoNbrInp(string uid, string cipher)
        {
            try
            {
                string plain = AesOperation.DecryptString(uid.PadLeft(32, 'a').ToLower(), cipher);
                int[] n = (await Decr(plain)).Split(',').Select(int.Parse).ToArray();
                return new Enc { GamPntL = n[0], GamCinL = n[1], WtcAdsL = n[2] };
            }
            catch (Exception)
            {
                return new Enc();
            }
        }

        // The recipe of LoginPage.SignUpComp: AES over three Encr tokens, keyed by the padded uid.
        private async Task<string> EncCnt(string uid, int a, int b, int c)
        {
            string sv = await Encr(a.ToString()) + await Encr(b.ToString()) + await Encr(c.ToString());
            return AesOperation.EncryptString(uid.PadLeft(32, 'a').ToLower(), sv);
        }
    }
}
