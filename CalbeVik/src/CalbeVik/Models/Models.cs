/*
 * Plain data classes made only of auto-implemented properties, with no methods, constructors or
 * inheritance, so each object just holds values that other code fills and reads. Several classes
 * repeat the same property names: CusVch and UsrVch share most voucher fields, User and UsrRpt
 * both carry WAG00 to WAG09, and Enc reuses four names that User also declares. Unset properties
 * keep the language defaults: zero for int and long, false for bool, null for string and
 * DateTime.MinValue for DateTime. System is imported for DateTime and Type.
 */
using System;

namespace CalbeVik.Models
{
    //---- Models

    //---- Crud table

    public class AppSet
    {
        //--- Control
        public int AppID { get; set; }
        /// <summary>
        /// AppSet has no initializers, so a new instance reads as all zeros, nulls and
        /// DateTime.MinValue until each property is assigned; nothing in the class checks that
        /// related values agree with each other.
        /// </summary>
        public int AppVer { get; set; }
        public int AppDis { get; set; }
        //--- Inops
        public int FbsLog { get; set; }
        /// <summary>
        /// These flags are int, not bool, so any integer can be stored; the class sets no range on
        /// them and leaves their meaning to the code that reads them.
        /// </summary>
        public int FbkLog { get; set; }
        public int GolLog { get; set; }
        public int RegLog { get; set; }
        public int RfcReg { get; set; }
        //--- Inops Visibility
        public int MagVis { get; set; }
        public int VchVis { get; set; }
        public int GftVis { get; set; }
        public int WltVis { get; set; }
        public int AbtVis { get; set; }
        public int ErnVis { get; set; }
        //--- New User
        public int NewUsrPnt { get; set; }
        public int NewUsrCin { get; set; }
        public int NewUsrGamPnt { get; set; }
        //--- Targets
        public int GamVis { get; set; }
        public int IntSec { get; set; }
        public int RewSec { get; set; }
        public int FbkSec { get; set; }
        public int OpnBox { get; set; }
        //--- Percentage
        public int CinBoxPrc { get; set; }
        /// <summary>
        /// Both are non-nullable DateTime, so an unset value is DateTime.MinValue rather than null,
        /// and readers cannot test for null to detect that no date was set.
        /// </summary>
        public DateTime DrwDte { get; set; }
        public DateTime DrwDteTim { get; set; }
        public string DrwVal { get; set; }
        /// <summary>
        /// The image URL strings stay null until assigned, so callers that build requests from them
        /// must handle null themselves.
        /// </summary>
        public string MagImgUrl { get; set; }
        public string WinImgUrl { get; set; }
        public string GamImgUrl { get; set; }
        //--- Points
        public int PntInt { get; set; }
        public int PntRwd { get; set; }
        public int PntSFB { get; set; }
        //--- Game
        public int GamCinRwd { get; set; }
        public int GamCinPly { get; set; }
        public int GamPntErn { get; set; }
        public int GamPlyCnf { get; set; }
        public int Lvl1Q { get; set; }
        public int AutLog { get; set; }
        public int ErnPntHr { get; set; }
        public int LstGamLvl { get; set; }
        //--- Return
        public int PntRtnPrc { get; set; }
        //--- Message
        public int MsgFlg { get; set; }
        /// <summary>
        /// Text fields here come in pairs, one name without and one with a trailing A, the same
        /// stem pattern used by Customer, CusVch and MgzItm for their name and description fields.
        /// </summary>
        public string MsgTxt { get; set; }
        public string MsgTxtA { get; set; }
        public string MsgTxtImg { get; set; }
        public int MsgApFlg { get; set; }
        public string MsgApTxt { get; set; }
        public string MsgApTxtA { get; set; }
        //--- Lock
        public string LckRnd1 { get; set; }
        /// <summary>
        /// The two Lck strings pair with the two Lck int values by their trailing digit; each pair
        /// keeps one string and one int.
        /// </summary>
        public string LckRnd2 { get; set; }
        public int LckTim1 { get; set; }
        public int LckTim2 { get; set; }
        //--- coins past lotter
        public string MsgCpTxt { get; set; }
        public string MsgCpTxtA { get; set; }
        //--- Max Coins number
        public int MaxCin { get; set; }

        //--- Level

        public int LvlPntSen { get; set; }
        public int DelIAU { get; set; }

        //--- Helper
        public string HTWMsgEn { get; set; }
        public string HTWMsgFr { get; set; }
        public string HTWMsgAr { get; set; }
        public string HTWMsgLs { get; set; }
    }

    /// <summary>
    /// Every Customer property is a string, including CusCde, which is an int in CusVch, MgzItm and
    /// UsrVch, so matching a customer to those records needs a conversion between the two types.
    /// </summary>
    public class Customer
    {
        public string CusId { get; set; }
        public string CusCde { get; set; }
        public string CusNamE { get; set; }
        public string CusNamA { get; set; }
        public string CusUrl { get; set; }
        public string CusMob { get; set; }
        public string CusEml { get; set; }
        public string CusAdd { get; set; }
        public string CusLgoPth { get; set; }
        public string CusLgoNam { get; set; }
        public string CusOrd { get; set; }
        /// <summary>
        /// LocG and LocT appear as the same two strings in Customer, CusVch, User, UserReq and
        /// UsrVch.
        /// </summary>
        public string LocG { get; set; }
        public string LocT { get; set; }
    }

    /// <summary>
    /// CusVch has no base class shared with UsrVch, so moving data between them means copying each
    /// property; CusVch alone has VchPntDis, VchNbr, VchNbrUsd, VchCdeTyp, CntCde, ReqVch and
    /// AvlVch.
    /// </summary>
    public class CusVch
    {
        public int VchId { get; set; }
        public string VchCde { get; set; }
        public string VchDsp { get; set; }
        public string VchDspD { get; set; }
        public string VchNam { get; set; }
        public string VchNamE { get; set; }
        public string VchNamA { get; set; }

        public string VchDsc { get; set; }
        public string VchDscE { get; set; }
        public string VchDscA { get; set; }

        /// <summary>
        /// An int count of days, stored next to the explicit begin and expiry dates below; the
        /// class does not derive one from the other.
        /// </summary>
        public int VchVldDys { get; set; }

        public int VchPnt { get; set; }
        public int VchPntDis { get; set; }

        /// <summary>
        /// Both dates default to DateTime.MinValue, so an unset expiry compares earlier than any
        /// real date.
        /// </summary>
        public DateTime VchBgnDte { get; set; }
        public DateTime VchExpDte { get; set; }

        public string VchImgPth { get; set; }
        public string VchLgoNam { get; set; }

        public int CusCde { get; set; }
        public int ClsCde { get; set; }

        public int VchOrd { get; set; }

        /// <summary>
        /// VchNbr and VchNbrUsd are separate ints; the class neither bounds VchNbrUsd by VchNbr nor
        /// computes the difference.
        /// </summary>
        public int VchNbr { get; set; }
        public int VchNbrUsd { get; set; }

        public string LocG { get; set; }
        public string LocT { get; set; }

        public int VchSts { get; set; }
        public int DisPer { get; set; }
        /// <summary>
        /// The initializer sets 0, the same value an int gets without one, so a new instance starts
        /// here either way.
        /// </summary>
        public int DisPerUsr { get; set; } = 0;

        public int MinPur { get; set; }
        public int CatCde { get; set; }
        public int VchTyp { get; set; }

        /// <summary>
        /// The three name strings sit beside the int codes CusCde, CatCde and ClsCde; the class
        /// keeps no link between a code and its name.
        /// </summary>
        public string CusNam { get; set; }
        public string CatNam { get; set; }
        public string ClsNAm { get; set; }

        public int VchCdeTyp { get; set; }

        public int VchWnzEgp { get; set; }
        public string CntCde { get; set; }

        /// <summary>
        /// Both start at 0 through their initializers, the same value the int default gives.
        /// </summary>
        public int ReqVch { get; set; } = 0;
        public int AvlVch { get; set; } = 0;
    }

    /// <summary>
    /// Enc holds as int the four names that User declares as string, so copying values between the
    /// two needs parsing or formatting.
    /// </summary>
    public class Enc
    {
        public int GamPntL { get; set; }
        public int GamCinL { get; set; }
        public int WtcAdsL { get; set; }
        public int WtcAdsPL { get; set; }
    }

    /// <summary>
    /// GamItm keeps four answer strings ItmaAns1 to ItmaAns4 plus a separate ItmAns string; the
    /// class does not check ItmAns against the four.
    /// </summary>
    public class GamItm
    {
        //--- Control
        public int ItmCde { get; set; }
        public int GamNbr { get; set; }
        public int ItmTyp { get; set; }
        public int ItmDef { get; set; }

        public string ItmQsnTxt { get; set; }
        public string ItmQsnLnk { get; set; }
        public string ItmImgNam { get; set; }
        public string ItmaAns1 { get; set; }
        public string ItmaAns2 { get; set; }
        public string ItmaAns3 { get; set; }
        public string ItmaAns4 { get; set; }
        public string ItmAns { get; set; }
        public int ItmPnt { get; set; }
        public int ItmTim { get; set; }
    }

    /// <summary>
    /// GamLvl is five ints with no initializers, so a new level reads as all zeros.
    /// </summary>
    public class GamLvl
    {
        public int GLId { get; set; }
        public int LvlNbr { get; set; }
        public int QsnNbr { get; set; }
        public int QsnDef { get; set; }
        public int LvLPnt { get; set; }
    }

    /// <summary>
    /// GftVch mixes a string GftUid and GftMsg with int amounts; unset ints read as 0.
    /// </summary>
    public class GftVch
    {
        public string GftUid { get; set; }
        public int GftCin { get; set; }
        public int GftPnt { get; set; }
        public int GftBxs { get; set; }
        public int PntLck { get; set; }
        public int GftAdL { get; set; }
        public int GftAdP { get; set; }
        public int GftTyp { get; set; }
        public string GftMsg { get; set; }
    }

    /// <summary>
    /// ViwRplT and ViwRplF default to false through their initializers, which matches the bool
    /// default; MsgDte is a non-nullable DateTime.
    /// </summary>
    public class HlpMsg
    {
        public string Uid { get; set; }
        public string UsrNam { get; set; }
        public string UsrMsg { get; set; }
        public string RplMsg { get; set; }
        public int MsgSts { get; set; }
        public DateTime MsgDte { get; set; }
        public string UnqId { get; set; }
        public string UsrMsgT { get; set; }
        public string RplMsgT { get; set; }
        public bool ViwRplT { get; set; } = false;
        public bool ViwRplF { get; set; } = false;
    }

    /// <summary>
    /// No access modifier is given, so LastLog is internal and only visible inside its own
    /// assembly; its LstLog is a string while User.LstLog is a DateTime.
    /// </summary>
    class LastLog
    {
        public string LstLog { get; set; }
    }

    /// <summary>
    /// MasterPageItem stores TargetType as a System.Type, a type itself rather than an instance, so
    /// any object of that type must be created elsewhere.
    /// </summary>
    public class MasterPageItem
    {
        public int id { get; set; } //title,icon,target
        public string Title { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// Stays null until assigned; the class does not restrict which Type may be stored.
        /// </summary>
        public Type TargetType { get; set; }
    }

    /// <summary>
    /// MgzItm has no base class shared with CusVch even though both carry CusCde, ClsCde and an
    /// order int.
    /// </summary>
    public class MgzItm
    {
        //--- Control
        public int ItmCde { get; set; }

        public string ItmNam { get; set; }
        public string ItmNamA { get; set; }
        public string ItmNamE { get; set; }
        public string ItmDsc { get; set; }
        public string ItmDscA { get; set; }
        public string ItmDscE { get; set; }
        /// <summary>
        /// Both values are strings, not numbers, so they keep whatever text was stored and cannot
        /// be compared numerically without parsing.
        /// </summary>
        public string ItmPrcBfr { get; set; }
        public string ItmPrcAft { get; set; }
        public string ItmUrlLnk { get; set; }
        /// <summary>
        /// Four image path strings, ItmImgPth through ItmImgPth3, each independent and null when
        /// unset.
        /// </summary>
        public string ItmImgPth { get; set; }
        public string ItmImgPth1 { get; set; }
        public string ItmImgPth2 { get; set; }
        public string ItmImgPth3 { get; set; }
        /// <summary>
        /// Start and end dates default to DateTime.MinValue; the class does not check that
        /// ItmEndDte is later than ItmStrDte.
        /// </summary>
        public DateTime ItmStrDte { get; set; }
        public DateTime ItmEndDte { get; set; }
        public int ItmVdlDys { get; set; }

        public int CusCde { get; set; }
        public int ClsCde { get; set; }

        public int ItmOrd { get; set; }
    }

    /// <summary>
    /// MobCrdDat carries VchID as an int, the same type as CusVch.VchId and UsrVch.VchId.
    /// </summary>
    public class MobCrdDat
    {
        public int CrdID { get; set; }
        public int VchID { get; set; }
        public string CrdCde { get; set; }
        public string CrdNam { get; set; }
        public string CrdNte { get; set; }
        public int CrdSts { get; set; }
        public string CrdUid { get; set; }
        public int ReqCrd { get; set; }
    }

    /// <summary>
    /// PrmVch keeps PrmCin and PrmPnt as separate ints, with status in PrmSts and a string PrmUid.
    /// </summary>
    public class PrmVch
    {
        public int PrmID { get; set; }
        public string PrmCde { get; set; }
        public int PrmCin { get; set; }
        public int PrmPnt { get; set; }
        public string PrmNte { get; set; }
        public int PrmSts { get; set; }
        public string PrmUid { get; set; }
    }

    /// <summary>
    /// User is the largest model, keeping identity strings, login data, counters and display
    /// strings on a single object.
    /// </summary>
    public class User
    {
        public string Uid { get; set; }
        public string Uid2 { get; set; }
        public string Uidv { get; set; }
        public string Uidu { get; set; }
        public string Nam { get; set; }
        public string Eml { get; set; }
        public string OSVer { get; set; }
        public string MacAdd { get; set; }
        public string UsrEml { get; set; }
        public string Mob { get; set; }
        public string Add { get; set; }
        public string Ref { get; set; }
        public string RefSrc { get; set; }
        public int Lng { get; set; }
        public int GftFlg { get; set; }
        public int UsrGrd { get; set; }
        public int UsdPnt { get; set; }

        public string LogTyp { get; set; }
        public string FbkId { get; set; }
        public string FbkNam { get; set; }
        public string FbkEml { get; set; }
        public string LocG { get; set; }
        public string LocT { get; set; }
        public string CntCde { get; set; }

        public int UsrSts { get; set; }

        /// <summary>
        /// LstLog here is a DateTime, while LastLog.LstLog holds the same name as a string.
        /// </summary>
        public DateTime LstLog { get; set; }
        public int LstVer { get; set; }
        public DateTime PrdDte { get; set; }
        public DateTime RegDte { get; set; }

        /// <summary>
        /// The GamPnt and GamCin groups are plain ints with no relation enforced between a current
        /// value and its Ern, Lck, Prm, Usd or His counterparts.
        /// </summary>
        public int GamPnt { get; set; }
        public int GamPntErn { get; set; }
        public int GamPntLck { get; set; }
        public int GamPntPrm { get; set; }
        public int GamPntUsd { get; set; }
        public int GamPntHis { get; set; }

        public int GamScr { get; set; }

        public int GamCin { get; set; }
        public int GamCinP { get; set; }
        public int GamCinS { get; set; }
        public int GamCinUsd { get; set; }
        public int GamCinHis { get; set; }

        public DateTime LstInt { get; set; }
        public DateTime LstRwd { get; set; }
        public DateTime LstFbk { get; set; }
        public int PrsUpd { get; set; }
        public int WtcAds { get; set; }
        public int WtcAdsP { get; set; }
        public int WtcAdsHis { get; set; }
        public int WtcAdsPHis { get; set; }
        /// <summary>
        /// The ten WAG counters are int here but long in UsrRpt, so totals kept in UsrRpt can grow
        /// past the int range of 2,147,483,647 that each User value is limited to.
        /// </summary>
        public int WAG00 { get; set; }
        public int WAG01 { get; set; }
        public int WAG02 { get; set; }
        public int WAG03 { get; set; }
        public int WAG04 { get; set; }
        public int WAG05 { get; set; }
        public int WAG06 { get; set; }
        public int WAG07 { get; set; }
        public int WAG08 { get; set; }
        public int WAG09 { get; set; }

        /// <summary>
        /// These four are strings, while Enc declares the same names as int.
        /// </summary>
        public string GamPntL { get; set; }
        public string GamCinL { get; set; }
        public string WtcAdsL { get; set; }
        public string WtcAdsPL { get; set; }
        public int UpdUsr { get; set; }
        /// <summary>
        /// UsrDsp0 through UsrDsp15 plus UsrDsp are seventeen separate strings with no collection
        /// behind them, so code reaching one by index must name each property.
        /// </summary>
        public string UsrDsp0 { get; set; }
        public string UsrDsp1 { get; set; }
        public string UsrDsp2 { get; set; }
        public string UsrDsp3 { get; set; }

        public string UsrDsp4 { get; set; }
        public string UsrDsp5 { get; set; }
        public string UsrDsp6 { get; set; }
        public string UsrDsp7 { get; set; }
        public string UsrDsp8 { get; set; }
        public string UsrDsp9 { get; set; }
        public string UsrDsp10 { get; set; }
        public string UsrDsp11 { get; set; }
        public string UsrDsp12 { get; set; }
        public string UsrDsp13 { get; set; }
        public string UsrDsp14 { get; set; }
        public string UsrDsp15 { get; set; }
        public string UsrDsp { get; set; }
    }

    /// <summary>
    /// UserID wraps a single Uid string.
    /// </summary>
    public class UserID
    {
        public string Uid { get; set; }
    }

    /// <summary>
    /// UserReq has one Uid string, request text and location strings, a non-nullable ReqDte and an
    /// int ReqSts.
    /// </summary>
    public class UserReq
    {
        public string Uid { get; set; }
        public string ReqNam { get; set; }
        public string StrNam { get; set; }
        public string Mob { get; set; }
        public string Add { get; set; }
        public string LocG { get; set; }
        public string LocT { get; set; }
        public DateTime ReqDte { get; set; }
        public int ReqSts { get; set; }
    }

    /// <summary>
    /// All counters in UsrRpt are long rather than int, giving room for sums beyond 2,147,483,647.
    /// </summary>
    public class UsrRpt
    {
        public long AllUsr { get; set; }
        public long AllPoints { get; set; }
        public long AllCoins { get; set; }
        public long AllAds { get; set; }
        public long AllAdsP { get; set; }
        public long AllAdsT { get; set; }
        public long AllPointsU { get; set; }
        public long AllCoinsU { get; set; }
        public long AllCoinsE { get; set; }
        public long AllCoinsP { get; set; }
        public long AllCoinsS { get; set; }
        public long AllCoinsT { get; set; }
        public long AllPointsT { get; set; }
        public long AllPointsE { get; set; }
        public long AllPointsP { get; set; }

        public long WAG00 { get; set; }
        public long WAG01 { get; set; }
        public long WAG02 { get; set; }
        public long WAG03 { get; set; }
        public long WAG04 { get; set; }
        public long WAG05 { get; set; }
        public long WAG06 { get; set; }
        public long WAG07 { get; set; }
        public long WAG08 { get; set; }
        public long WAG09 { get; set; }

        /// <summary>
        /// SnpTim defaults to DateTime.MinValue when unset.
        /// </summary>
        public DateTime SnpTim { get; set; }
        public string UnqCde { get; set; }
        /// <summary>
        /// A property named New is legal because C# keywords are lowercase, so New does not clash
        /// with new.
        /// </summary>
        public int New { get; set; }
    }

    /// <summary>
    /// UsrVch repeats most CusVch properties and adds Uid, VchUnq, VchStsUsr, VchDsp1 and VchDsp2,
    /// with no shared base type.
    /// </summary>
    public class UsrVch
    {
        public string Uid { get; set; }
        public int VchId { get; set; }
        public string VchCde { get; set; }
        public string VchUnq { get; set; }
        public string VchDsp { get; set; }
        public string VchNam { get; set; }
        public string VchNamE { get; set; }
        public string VchNamA { get; set; }

        public string VchDsc { get; set; }
        public string VchDscE { get; set; }
        public string VchDscA { get; set; }

        public int VchVldDys { get; set; }

        public int VchPnt { get; set; }

        public DateTime VchBgnDte { get; set; }
        public DateTime VchExpDte { get; set; }

        public string VchImgPth { get; set; }
        public string VchLgoNam { get; set; }

        public int CusCde { get; set; }
        public int ClsCde { get; set; }

        public int VchOrd { get; set; }

        public string LocG { get; set; }
        public string LocT { get; set; }

        public int VchSts { get; set; }
        public int DisPer { get; set; }
        /// <summary>
        /// Starts at 0, the same value an int would get without the initializer.
        /// </summary>
        public int DisPerUsr { get; set; } = 0;

        public int MinPur { get; set; }
        public int CatCde { get; set; }
        public int VchTyp { get; set; }

        public string CusNam { get; set; }
        public string CatNam { get; set; }
        public string ClsNAm { get; set; }
        /// <summary>
        /// VchStsUsr is stored alongside VchSts as a separate int; neither is derived from the
        /// other.
        /// </summary>
        public int VchStsUsr { get; set; }

        public int VchWnzEgp { get; set; }
        public string VchDsp1 { get; set; }
        public string VchDsp2 { get; set; }
        public string VchDspD { get; set; }
    }
}
