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

        public Task<bool> AddUser(User user) => Put(user, "Users", user.Uid);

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
        public Task<bool> UpdateUserPrs(string uid)
        {
            User u = App.CurUsr;
            return Patch(new { u.Nam, u.UsrEml, u.Mob, u.Add, u.PrsUpd, u.Lng }, "Users", uid);
        }

        //--- Voucher catalogue under CusVch/VchId; the users' vouchers under UsrVch/Uid/VchUnq.
        public async Task<List<CusVch>> GetAllCusVch(int vchTyp, int vchSts) =>
            (await All<CusVch>("CusVch")).Select(v => v.Object).Where(v => v.VchTyp == vchTyp && v.VchSts == vchSts).ToList();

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

        public Task<bool> AddUsrVch(UsrVch vch) => Put(vch, "UsrVch", vch.Uid, vch.VchUnq);

        // The signed-in user's vouchers of a type, from status vchSts on (1 requested, 2 delivered).
        public async Task<List<UsrVch>> GetAllUsrVch(int vchTyp, int vchSts) =>
            (await All<UsrVch>("UsrVch", App.UID)).Select(v => v.Object).Where(v => v.VchTyp == vchTyp && v.VchSts >= vchSts).ToList();

        //--- Help messages under HlpMsg/Uid/UnqId.
        public Task<bool> AddHlpMsg(HlpMsg msg) => Put(msg, "HlpMsg", msg.Uid, msg.UnqId);

        public async Task<List<HlpMsg>> GetUsrAllHlpMsg(string uid) =>
            (await All<HlpMsg>("HlpMsg", uid)).Select(m => m.Object).ToList();

        // The messages of all users that wait for an answer.
        public async Task<List<HlpMsg>> GetAllPndHlpMsg() =>
            (await All<Dictionary<string, HlpMsg>>("HlpMsg")).SelectMany(u => u.Object.Values).Where(m => m.MsgSts == 0).ToList();

        public Task<bool> UpdateUsrHlpMsg(string uid, string unqId, string reply) => Patch(new { RplMsg = reply, MsgSts = 1 }, "HlpMsg", uid, unqId);

        public Task<bool> DeleteUsrHlpMsg(string uid, string unqId) => Delete("HlpMsg", uid, unqId);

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

        public Task<bool> DelGamGft(string uid, string target) => Delete(target, uid);

        public Task<bool> UpdateUserLog(string uid, DateTime lstLog, string logTyp, int lstVer, string macAdd, string osVer,
            string locT, string locG, string cntCde)
            => Patch(new { LstLog = lstLog, LogTyp = logTyp, LstVer = lstVer, MacAdd = macAdd, OSVer = osVer, LocT = locT, LocG = locG, CntCde = cntCde },
                "Users", uid);

        //--- Game data: questions under GamItm/GamNbr/ItmDef/ItmCde, levels under GamLvl/GLId.
        public async Task<List<GamItm>> GetGamItmes(int gamNbr, int itmDef) =>
            (await All<GamItm>("GamItm", gamNbr.ToString(), itmDef.ToString())).Select(i => i.Object).ToList();

        public async Task<List<GamLvl>> GetGamLvls() =>
            (await All<GamLvl>("GamLvl")).Select(l => l.Object).OrderBy(l => l.LvlNbr).ThenBy(l => l.QsnNbr).ToList();

        // Writes and reads at a path of the store; each answers false / empty when the database refuses.
        ChildQuery Node(string[] path)
        {
            var q = firebase.Child(path[0]);
            foreach (var p in path.Skip(1)) q = q.Child(p);
            return q;
        }

        async Task<bool> Write(Func<ChildQuery, Task> write, string[] path)
        {
            try
            {
                await write(Node(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        Task<bool> Put<T>(T data, params string[] path) => Write(q => q.PutAsync(data), path);
        Task<bool> Patch<T>(T data, params string[] path) => Write(q => q.PatchAsync(data), path);
        Task<bool> Delete(params string[] path) => Write(q => q.DeleteAsync(), path);

        async Task<List<FirebaseObject<T>>> All<T>(params string[] path)
        {
            try
            {
                return (await Node(path).OnceAsync<T>()).ToList();
            }
            catch (Exception)
            {
                return new List<FirebaseObject<T>>();
            }
        }

        //--- Admin: all users, locks, the users' vouchers, recharge cards (MobCrd/VchID/CrdCde), gifts, reports, imports.
        public async Task<List<User>> GetAllUsers() => (await All<User>("Users")).Select(u => u.Object).ToList();
        public async Task<List<string>> GetAllUsersLock() => (await All<UserID>("UsersLock")).Select(u => u.Key).ToList();
        public Task<bool> AddUserLock(string uid) => Put(new UserID { Uid = uid }, "UsersLock", uid);
        public Task<bool> DeleteUserLock(string uid) => Delete("UsersLock", uid);

        // A user and all that is kept for them.
        public async Task DeleteUserW(string uid)
        {
            foreach (var node in new[] { "Users", "UsersLock", "UsrVch", "Gift", "Won", "HlpMsg" })
                await Delete(node, uid);
        }

        public async Task<List<string>> GetAllUsrHaveVchr() => (await All<Dictionary<string, UsrVch>>("UsrVch")).Select(u => u.Key).ToList();
        public async Task<List<UsrVch>> GetAllUsrAllVchAll(string uid) => (await All<UsrVch>("UsrVch", uid)).Select(v => v.Object).ToList();
        public async Task<List<UsrVch>> GetAllUsrAllVch(int vchSts, string uid) => (await GetAllUsrAllVchAll(uid)).Where(v => v.VchSts == vchSts).ToList();
        public async Task<List<UsrVch>> GetAllUsrAllVchByID(int vchId, int vchSts, string uid) => (await GetAllUsrAllVch(vchSts, uid)).Where(v => v.VchId == vchId).ToList();

        // The card is delivered: its code is the voucher's, status 2.
        public Task<bool> UseUsrVch(int vchId, string uid, string vchUnq, string crdCde) => Patch(new { VchCde = crdCde, VchSts = 2 }, "UsrVch", uid, vchUnq);

        // reason: 1 deleted by the admin, 2 expired.
        public Task<bool> DelUsrVch(string uid, string vchUnq, int reason) => Delete("UsrVch", uid, vchUnq);

        public Task<bool> AddMobCrd(MobCrdDat crd) => Put(crd, "MobCrd", crd.VchID.ToString(), crd.CrdCde);
        public async Task<List<MobCrdDat>> GetAllMobCrd() => (await All<Dictionary<string, MobCrdDat>>("MobCrd")).SelectMany(t => t.Object.Values).ToList();
        public async Task<List<MobCrdDat>> GetActMobCrdTyp(int vchId) => (await All<MobCrdDat>("MobCrd", vchId.ToString())).Select(c => c.Object).Where(c => c.CrdSts == 0).ToList();
        public Task<bool> UseMobCrd(string crdCde, int vchId, string uid) => Patch(new { CrdSts = 1, CrdUid = uid }, "MobCrd", vchId.ToString(), crdCde);
        public Task<bool> DelMobCrd(string crdCde, int vchId) => Delete("MobCrd", vchId.ToString(), crdCde);

        public Task<bool> AddGamGft(string uid, int pnt, int cin, int bxs, int adL, int adP, int pntLck, int gftTyp, string msg, string target) =>
            Put(new GftVch { GftUid = uid, GftPnt = pnt, GftCin = cin, GftBxs = bxs, GftAdL = adL, GftAdP = adP, PntLck = pntLck, GftTyp = gftTyp, GftMsg = msg },
                target, uid);

        public Task<bool> AddRptSnpSht(UsrRpt rpt) => Put(rpt, "UsrRpt", rpt.UnqCde);

        // The settings record: the ones in use, or the first ones of this version.
        public Task<bool> AddAppSettings() =>
            Put(App.CurApp ?? new AppSet { AppID = 1, AppVer = App.CurVer, FbsLog = 1, FbkLog = 1, RegLog = 1, AutLog = 1, LstGamLvl = 100, LvlPntSen = 1 }, "AppSet");

        public Task<bool> AddGamPrm(PrmVch prm) => Put(prm, "PrmVch", prm.PrmCde);
        public Task<bool> AddCusVch(CusVch vch) => Put(vch, "CusVch", vch.VchId.ToString());
        public Task<bool> AddGamItm(GamItm itm) => Put(itm, "GamItm", itm.GamNbr.ToString(), itm.ItmDef.ToString(), itm.ItmCde.ToString());
        public Task<bool> AddGamLvl(GamLvl lvl) => Put(lvl, "GamLvl", lvl.GLId.ToString());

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
