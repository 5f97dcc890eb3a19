/*
 * Exposes native OpenGL functions from opengl32.dll to C#, along with a large table of uint
 * constants to pass to them and helpers that give a Windows device context a pixel format and a
 * rendering context. Most members are direct DllImport bindings. A few managed wrappers turn
 * arrays into the pointers or element types the native functions expect, pinning them with fixed
 * for one call. The selection-buffer wrapper instead keeps its array pinned in a static GCHandle
 * until the next call. CreateGlContext calls SetupPixelFormat, which chooses, describes and
 * applies a format through GdiNative, and only then creates a context and makes it current through
 * NativeOpenGl. Every drawing and state call acts on whatever context is current on the calling
 * thread.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Static, so nothing here is per instance; the one mutable field, selectBufferHandle, is shared by
/// every caller in the process.
/// </summary>
internal static class OpenGlNative
{
    /// <summary>
    /// Library that every import below binds to. The runtime loads it on the first call to any
    /// import, so a missing library shows up as a DllNotFoundException at that call, not at
    /// startup.
    /// </summary>
    private const string OpenGlLibrary = "opengl32.dll";
    /// <summary>
    /// Constants are uint to match the uint enum and mask parameters of the imports, so they pass
    /// without casts. Each name is the value followed by a letter suffix, and only the suffix tells
    /// apart entries that share a value, such as GlValue256B here and GlValue256W below.
    /// </summary>
    public const uint GlValue256B = 256u;
    public const uint GlValue257C = 257u;
    public const uint GlValue258D = 258u;
    public const uint GlValue259E = 259u;
    public const uint GlValue260F = 260u;
    /// <summary>
    /// 512 to 519 is a run of eight consecutive values, as 256 to 260 above is a run of five.
    /// </summary>
    public const uint GlValue512G = 512u;
    public const uint GlValue513H = 513u;
    public const uint GlValue514I = 514u;
    public const uint GlValue515J = 515u;
    public const uint GlValue516K = 516u;
    public const uint GlValue517L = 517u;
    public const uint GlValue518M = 518u;
    public const uint GlValue519N = 519u;
    /// <summary>
    /// From here to GlValue524288Ah each value is double the one before it, 1, 2, 4 up to 524288.
    /// Each therefore has exactly one bit set, and several can be OR-combined into one mask
    /// argument, for example 1 | 4 = 5.
    /// </summary>
    public const uint GlValue1O = 1u;
    public const uint GlValue2P = 2u;
    public const uint GlValue4Q = 4u;
    public const uint GlValue8R = 8u;
    public const uint GlValue16S = 16u;
    public const uint GlValue32T = 32u;
    public const uint GlValue64U = 64u;
    public const uint GlValue128V = 128u;
    public const uint GlValue256W = 256u;
    public const uint GlValue512X = 512u;
    public const uint GlValue1024Y = 1024u;
    public const uint GlValue2048Z = 2048u;
    public const uint GlValue4096Aa = 4096u;
    public const uint GlValue8192Ab = 8192u;
    public const uint GlValue16384Ac = 16384u;
    public const uint GlValue32768Ad = 32768u;
    public const uint GlValue65536Ae = 65536u;
    public const uint GlValue131072Af = 131072u;
    public const uint GlValue262144Ag = 262144u;
    public const uint GlValue524288Ah = 524288u;
    /// <summary>
    /// 1048575 is 2^20 - 1, the OR of the twenty single-bit values 1 through 524288 above, so
    /// passing it sets all of those bits at once.
    /// </summary>
    public const uint GlValue1048575Ai = 1048575u;
    /// <summary>
    /// This zero-to-nine run and the other zero and one constants further down hold the same
    /// numbers under different names. When a native call returns one of these numbers, comparing it
    /// with any same-valued name gives the same result.
    /// </summary>
    public const uint GlValue0Aj = 0u;
    public const uint GlValue1Ak = 1u;
    public const uint GlValue2Al = 2u;
    public const uint GlValue3Am = 3u;
    public const uint GlValue4An = 4u;
    public const uint GlValue5Ao = 5u;
    public const uint GlValue6Ap = 6u;
    public const uint GlValue7Aq = 7u;
    public const uint GlValue8Ar = 8u;
    public const uint GlValue9As = 9u;
    public const uint GlValue0At = 0u;
    public const uint GlValue1Au = 1u;
    public const uint GlValue768Av = 768u;
    public const uint GlValue769Aw = 769u;
    public const uint GlValue770Ax = 770u;
    public const uint GlValue771Ay = 771u;
    public const uint GlValue772Az = 772u;
    public const uint GlValue773Ba = 773u;
    public const uint GlValue774Bb = 774u;
    public const uint GlValue775Bc = 775u;
    public const uint GlValue776Bd = 776u;
    public const uint GlValue1Be = 1u;
    public const uint GlValue0Bf = 0u;
    /// <summary>
    /// Unlike the doubling run, consecutive values such as 12288 to 12293 share their high bits, so
    /// OR-ing two of them does not keep both; for example 12288 | 12289 is just 12289.
    /// </summary>
    public const uint GlValue12288Bg = 12288u;
    public const uint GlValue12289Bh = 12289u;
    public const uint GlValue12290Bi = 12290u;
    public const uint GlValue12291Bj = 12291u;
    public const uint GlValue12292Bk = 12292u;
    public const uint GlValue12293Bl = 12293u;
    public const uint GlValue5120Bm = 5120u;
    public const uint GlValue5121Bn = 5121u;
    public const uint GlValue5122Bo = 5122u;
    public const uint GlValue5123Bp = 5123u;
    public const uint GlValue5124Bq = 5124u;
    public const uint GlValue5125Br = 5125u;
    public const uint GlValue5126Bs = 5126u;
    /// <summary>
    /// The run jumps from 5126 to 5130; the same 5130 is declared again further down as
    /// GlValue5130Um.
    /// </summary>
    public const uint GlValue5130Bt = 5130u;
    public const uint GlValue0Bu = 0u;
    public const uint GlValue1024Bv = 1024u;
    public const uint GlValue1025Bw = 1025u;
    public const uint GlValue1026Bx = 1026u;
    public const uint GlValue1027By = 1027u;
    public const uint GlValue1028Bz = 1028u;
    public const uint GlValue1029Ca = 1029u;
    public const uint GlValue1030Cb = 1030u;
    public const uint GlValue1031Cc = 1031u;
    public const uint GlValue1032Cd = 1032u;
    public const uint GlValue1033Ce = 1033u;
    public const uint GlValue1034Cf = 1034u;
    public const uint GlValue1035Cg = 1035u;
    public const uint GlValue1036Ch = 1036u;
    public const uint GlValue0Ci = 0u;
    public const uint GlValue1280Cj = 1280u;
    public const uint GlValue1281Ck = 1281u;
    public const uint GlValue1282Cl = 1282u;
    public const uint GlValue1283Cm = 1283u;
    public const uint GlValue1284Cn = 1284u;
    public const uint GlValue1285Co = 1285u;
    public const uint GlValue1792Cp = 1792u;
    public const uint GlValue1793Cq = 1793u;
    public const uint GlValue1794Cr = 1794u;
    public const uint GlValue1795Cs = 1795u;
    public const uint GlValue1796Ct = 1796u;
    public const uint GlValue1797Cu = 1797u;
    public const uint GlValue1798Cv = 1798u;
    public const uint GlValue1799Cw = 1799u;
    public const uint GlValue2048Cx = 2048u;
    public const uint GlValue2049Cy = 2049u;
    public const uint GlValue2304Cz = 2304u;
    public const uint GlValue2305Da = 2305u;
    public const uint GlValue2560Db = 2560u;
    public const uint GlValue2561Dc = 2561u;
    public const uint GlValue2562Dd = 2562u;
    public const uint GlValue2816De = 2816u;
    public const uint GlValue2817Df = 2817u;
    public const uint GlValue2818Dg = 2818u;
    public const uint GlValue2819Dh = 2819u;
    public const uint GlValue2820Di = 2820u;
    public const uint GlValue2821Dj = 2821u;
    public const uint GlValue2822Dk = 2822u;
    public const uint GlValue2823Dl = 2823u;
    public const uint GlValue2824Dm = 2824u;
    public const uint GlValue2825Dn = 2825u;
    public const uint GlValue2832Dp = 2832u;
    public const uint GlValue2833Dq = 2833u;
    public const uint GlValue2834Dr = 2834u;
    public const uint GlValue2835Ds = 2835u;
    public const uint GlValue2848Dt = 2848u;
    public const uint GlValue2849Du = 2849u;
    public const uint GlValue2850Dv = 2850u;
    public const uint GlValue2851Dw = 2851u;
    public const uint GlValue2852Dx = 2852u;
    public const uint GlValue2853Dy = 2853u;
    public const uint GlValue2854Dz = 2854u;
    public const uint GlValue2864Ea = 2864u;
    public const uint GlValue2865Eb = 2865u;
    public const uint GlValue2866Ec = 2866u;
    public const uint GlValue2867Ed = 2867u;
    public const uint GlValue2880Ee = 2880u;
    public const uint GlValue2881Ef = 2881u;
    public const uint GlValue2882Eg = 2882u;
    public const uint GlValue2883Eh = 2883u;
    public const uint GlValue2884Ei = 2884u;
    public const uint GlValue2885Ej = 2885u;
    public const uint GlValue2886Ek = 2886u;
    public const uint GlValue2896El = 2896u;
    public const uint GlValue2897Em = 2897u;
    public const uint GlValue2898En = 2898u;
    public const uint GlValue2899Eo = 2899u;
    public const uint GlValue2900Ep = 2900u;
    public const uint GlValue2901Eq = 2901u;
    public const uint GlValue2902Er = 2902u;
    public const uint GlValue2903Es = 2903u;
    public const uint GlValue2912Et = 2912u;
    public const uint GlValue2913Eu = 2913u;
    public const uint GlValue2914Ev = 2914u;
    public const uint GlValue2915Ew = 2915u;
    public const uint GlValue2916Ex = 2916u;
    public const uint GlValue2917Ey = 2917u;
    public const uint GlValue2918Ez = 2918u;
    public const uint GlValue2928Fa = 2928u;
    public const uint GlValue2929Fb = 2929u;
    public const uint GlValue2930Fc = 2930u;
    public const uint GlValue2931Fd = 2931u;
    public const uint GlValue2932Fe = 2932u;
    public const uint GlValue2944Ff = 2944u;
    public const uint GlValue2960Fg = 2960u;
    public const uint GlValue2961Fh = 2961u;
    public const uint GlValue2962Fi = 2962u;
    public const uint GlValue2963Fj = 2963u;
    public const uint GlValue2964Fk = 2964u;
    public const uint GlValue2965Fl = 2965u;
    public const uint GlValue2966Fm = 2966u;
    public const uint GlValue2967Fn = 2967u;
    public const uint GlValue2968Fo = 2968u;
    public const uint GlValue2976Fp = 2976u;
    public const uint GlValue2977Fq = 2977u;
    public const uint GlValue2978Fr = 2978u;
    public const uint GlValue2979Fs = 2979u;
    public const uint GlValue2980Ft = 2980u;
    public const uint GlValue2981Fu = 2981u;
    public const uint GlValue2982Fv = 2982u;
    public const uint GlValue2983Fw = 2983u;
    public const uint GlValue2984Fx = 2984u;
    public const uint GlValue2992Fy = 2992u;
    public const uint GlValue2993Fz = 2993u;
    /// <summary>
    /// This one name has no letter suffix, so it must be spelled exactly as declared.
    /// </summary>
    public const uint GlValue3008 = 3008u;
    public const uint GlValue3009Gb = 3009u;
    public const uint GlValue3010Gc = 3010u;
    public const uint GlValue3024Gd = 3024u;
    public const uint GlValue3040Ge = 3040u;
    public const uint GlValue3041Gf = 3041u;
    public const uint GlValue3042Gg = 3042u;
    public const uint GlValue3056Gh = 3056u;
    public const uint GlValue3057Gi = 3057u;
    public const uint GlValue3058Gj = 3058u;
    public const uint GlValue3072Gk = 3072u;
    public const uint GlValue3073Gl = 3073u;
    public const uint GlValue3074Gm = 3074u;
    public const uint GlValue3088Gn = 3088u;
    public const uint GlValue3089Go = 3089u;
    public const uint GlValue3104Gp = 3104u;
    public const uint GlValue3105Gq = 3105u;
    public const uint GlValue3106Gr = 3106u;
    public const uint GlValue3107Gs = 3107u;
    public const uint GlValue3120Gt = 3120u;
    public const uint GlValue3121Gu = 3121u;
    public const uint GlValue3122Gv = 3122u;
    public const uint GlValue3123Gw = 3123u;
    public const uint GlValue3136Gx = 3136u;
    public const uint GlValue3152Gy = 3152u;
    public const uint GlValue3153Gz = 3153u;
    public const uint GlValue3154Ha = 3154u;
    public const uint GlValue3155Hb = 3155u;
    public const uint GlValue3156Hc = 3156u;
    public const uint GlValue3168Hd = 3168u;
    public const uint GlValue3169He = 3169u;
    public const uint GlValue3170Hf = 3170u;
    public const uint GlValue3171Hg = 3171u;
    public const uint GlValue3184Hh = 3184u;
    public const uint GlValue3185Hi = 3185u;
    public const uint GlValue3186Hj = 3186u;
    public const uint GlValue3187Hk = 3187u;
    public const uint GlValue3188Hl = 3188u;
    public const uint GlValue3189Hm = 3189u;
    public const uint GlValue3190Hn = 3190u;
    public const uint GlValue3191Ho = 3191u;
    public const uint GlValue3192Hp = 3192u;
    public const uint GlValue3193Hq = 3193u;
    public const uint GlValue3248Hr = 3248u;
    public const uint GlValue3249Hs = 3249u;
    public const uint GlValue3250Ht = 3250u;
    public const uint GlValue3251Hu = 3251u;
    public const uint GlValue3252Hv = 3252u;
    public const uint GlValue3253Hw = 3253u;
    public const uint GlValue3254Hx = 3254u;
    public const uint GlValue3255Hy = 3255u;
    public const uint GlValue3256Hz = 3256u;
    public const uint GlValue3257Ia = 3257u;
    public const uint GlValue3312Ib = 3312u;
    public const uint GlValue3313Ic = 3313u;
    public const uint GlValue3314Id = 3314u;
    public const uint GlValue3315Ie = 3315u;
    public const uint GlValue3316Ig = 3316u;
    public const uint GlValue3317Ih = 3317u;
    public const uint GlValue3328Ii = 3328u;
    public const uint GlValue3329Ij = 3329u;
    public const uint GlValue3330Ik = 3330u;
    public const uint GlValue3331Il = 3331u;
    public const uint GlValue3332Im = 3332u;
    public const uint GlValue3333In = 3333u;
    public const uint GlValue3344Io = 3344u;
    public const uint GlValue3345Ip = 3345u;
    public const uint GlValue3346Iq = 3346u;
    public const uint GlValue3347Ir = 3347u;
    public const uint GlValue3348Is = 3348u;
    public const uint GlValue3349It = 3349u;
    public const uint GlValue3350Iu = 3350u;
    public const uint GlValue3351Iv = 3351u;
    public const uint GlValue3352Iw = 3352u;
    public const uint GlValue3353Ix = 3353u;
    public const uint GlValue3354Iy = 3354u;
    public const uint GlValue3355Iz = 3355u;
    public const uint GlValue3356Ja = 3356u;
    public const uint GlValue3357Jb = 3357u;
    public const uint GlValue3358Jc = 3358u;
    public const uint GlValue3359Jd = 3359u;
    public const uint GlValue3376Je = 3376u;
    public const uint GlValue3377Jf = 3377u;
    public const uint GlValue3378Jg = 3378u;
    public const uint GlValue3379Jh = 3379u;
    public const uint GlValue3380Ji = 3380u;
    public const uint GlValue3381Jj = 3381u;
    public const uint GlValue3382Jk = 3382u;
    public const uint GlValue3383Jl = 3383u;
    public const uint GlValue3384Jm = 3384u;
    public const uint GlValue3385Jn = 3385u;
    public const uint GlValue3386Jo = 3386u;
    public const uint GlValue3387Jp = 3387u;
    public const uint GlValue3408Jq = 3408u;
    public const uint GlValue3409Jr = 3409u;
    public const uint GlValue3410Js = 3410u;
    public const uint GlValue3411Jt = 3411u;
    public const uint GlValue3412Ju = 3412u;
    public const uint GlValue3413Jv = 3413u;
    public const uint GlValue3414Jw = 3414u;
    public const uint GlValue3415Jx = 3415u;
    public const uint GlValue3416Jy = 3416u;
    public const uint GlValue3417Jz = 3417u;
    public const uint GlValue3418Ka = 3418u;
    public const uint GlValue3419Kb = 3419u;
    public const uint GlValue3440Kc = 3440u;
    public const uint GlValue3456Kd = 3456u;
    public const uint GlValue3472Ke = 3472u;
    public const uint GlValue3473Kf = 3473u;
    public const uint GlValue3474Kg = 3474u;
    public const uint GlValue3475Kh = 3475u;
    public const uint GlValue3476Ki = 3476u;
    public const uint GlValue3477Kj = 3477u;
    public const uint GlValue3478Kk = 3478u;
    public const uint GlValue3479Kl = 3479u;
    public const uint GlValue3480Km = 3480u;
    public const uint GlValue3504Kn = 3504u;
    public const uint GlValue3505Ko = 3505u;
    public const uint GlValue3506Kp = 3506u;
    public const uint GlValue3507Kq = 3507u;
    public const uint GlValue3508Kr = 3508u;
    public const uint GlValue3509Ks = 3509u;
    public const uint GlValue3510Kt = 3510u;
    public const uint GlValue3511Ku = 3511u;
    public const uint GlValue3512Kv = 3512u;
    public const uint GlValue3536Kw = 3536u;
    public const uint GlValue3537Kx = 3537u;
    public const uint GlValue3538Ky = 3538u;
    public const uint GlValue3539Kz = 3539u;
    public const uint GlValue3552La = 3552u;
    public const uint GlValue3553Lb = 3553u;
    public const uint GlValue3568Lc = 3568u;
    public const uint GlValue3569Ld = 3569u;
    public const uint GlValue3570Le = 3570u;
    public const uint GlValue3571Lf = 3571u;
    public const uint GlValue3572Lg = 3572u;
    public const uint GlValue4096Lh = 4096u;
    public const uint GlValue4097Li = 4097u;
    public const uint GlValue4099Lj = 4099u;
    public const uint GlValue4100Lk = 4100u;
    public const uint GlValue4101Ll = 4101u;
    public const uint GlValue4352Lm = 4352u;
    public const uint GlValue4353Ln = 4353u;
    public const uint GlValue4354Lo = 4354u;
    public const uint GlValue16384Lp = 16384u;
    public const uint GlValue16385Lq = 16385u;
    public const uint GlValue16386Lr = 16386u;
    public const uint GlValue16387Ls = 16387u;
    public const uint GlValue16388Lt = 16388u;
    public const uint GlValue16389Lu = 16389u;
    public const uint GlValue16390Lv = 16390u;
    public const uint GlValue16391Lw = 16391u;
    public const uint GlValue4608Lx = 4608u;
    public const uint GlValue4609Ly = 4609u;
    public const uint GlValue4610Lz = 4610u;
    public const uint GlValue4611Ma = 4611u;
    public const uint GlValue4612Mb = 4612u;
    public const uint GlValue4613Mc = 4613u;
    public const uint GlValue4614Md = 4614u;
    public const uint GlValue4615Me = 4615u;
    public const uint GlValue4616Mf = 4616u;
    public const uint GlValue4617Mg = 4617u;
    public const uint GlValue4864Mh = 4864u;
    public const uint GlValue4865Mi = 4865u;
    public const uint GlValue5376Mj = 5376u;
    public const uint GlValue5377Mk = 5377u;
    public const uint GlValue5378Ml = 5378u;
    public const uint GlValue5379Mm = 5379u;
    public const uint GlValue5380Mn = 5380u;
    public const uint GlValue5381Mo = 5381u;
    public const uint GlValue5382Mp = 5382u;
    public const uint GlValue5383Mq = 5383u;
    public const uint GlValue5384Mr = 5384u;
    public const uint GlValue5385Ms = 5385u;
    public const uint GlValue5386Mt = 5386u;
    public const uint GlValue5387Mu = 5387u;
    public const uint GlValue5388Mv = 5388u;
    public const uint GlValue5389Mw = 5389u;
    public const uint GlValue5390Mx = 5390u;
    public const uint GlValue5391My = 5391u;
    public const uint GlValue5632Mz = 5632u;
    public const uint GlValue5633Na = 5633u;
    public const uint GlValue5634Nb = 5634u;
    public const uint GlValue5635Nc = 5635u;
    public const uint GlValue5888Nd = 5888u;
    public const uint GlValue5889Ne = 5889u;
    public const uint GlValue5890Nf = 5890u;
    public const uint GlValue6144Ng = 6144u;
    public const uint GlValue6145Nh = 6145u;
    public const uint GlValue6146Ni = 6146u;
    public const uint GlValue6400Nj = 6400u;
    public const uint GlValue6401Nk = 6401u;
    public const uint GlValue6402Nl = 6402u;
    public const uint GlValue6403Nm = 6403u;
    public const uint GlValue6404Nn = 6404u;
    public const uint GlValue6405No = 6405u;
    public const uint GlValue6406Np = 6406u;
    public const uint GlValue6407Nq = 6407u;
    public const uint GlValue6408Nr = 6408u;
    public const uint GlValue6409Ns = 6409u;
    public const uint GlValue6410Nt = 6410u;
    public const uint GlValue6656Nu = 6656u;
    public const uint GlValue6912Nv = 6912u;
    public const uint GlValue6913Nw = 6913u;
    public const uint GlValue6914Nx = 6914u;
    public const uint GlValue7168Ny = 7168u;
    public const uint GlValue7169Nz = 7169u;
    public const uint GlValue7170Oa = 7170u;
    public const uint GlValue7424Ob = 7424u;
    public const uint GlValue7425Oc = 7425u;
    public const uint GlValue7680Od = 7680u;
    public const uint GlValue7681Oe = 7681u;
    public const uint GlValue7682Of = 7682u;
    public const uint GlValue7683Og = 7683u;
    public const uint GlValue7936Oh = 7936u;
    public const uint GlValue7937Oi = 7937u;
    public const uint GlValue7938Oj = 7938u;
    public const uint GlValue7939Ok = 7939u;
    public const uint GlValue8192Ol = 8192u;
    public const uint GlValue8193Om = 8193u;
    public const uint GlValue8194On = 8194u;
    public const uint GlValue8195Oo = 8195u;
    public const uint GlValue8448Op = 8448u;
    public const uint GlValue8449Oq = 8449u;
    public const uint GlValue8704Or = 8704u;
    public const uint GlValue8705Os = 8705u;
    public const uint GlValue8960Ot = 8960u;
    public const uint GlValue9216Ou = 9216u;
    public const uint GlValue9217Ov = 9217u;
    public const uint GlValue9218Ow = 9218u;
    public const uint GlValue9472Ox = 9472u;
    public const uint GlValue9473Oy = 9473u;
    public const uint GlValue9474Oz = 9474u;
    public const uint GlValue9728Pa = 9728u;
    public const uint GlValue9729Pb = 9729u;
    public const uint GlValue9984Pc = 9984u;
    public const uint GlValue9985Pd = 9985u;
    public const uint GlValue9986Pe = 9986u;
    public const uint GlValue9987Pf = 9987u;
    public const uint GlValue10240Pg = 10240u;
    public const uint GlValue10241Ph = 10241u;
    public const uint GlValue10242Pi = 10242u;
    public const uint GlValue10243Pj = 10243u;
    public const uint GlValue10496Pk = 10496u;
    public const uint GlValue10497Pl = 10497u;
    public const uint GlValue1Pm = 1u;
    public const uint GlValue2Pn = 2u;
    /// <summary>
    /// uint.MaxValue, 4294967295, has all 32 bits set, so as a mask it covers every bit, including
    /// the twelve above the 1048575 constant.
    /// </summary>
    public const uint GlValue4294967295Po = uint.MaxValue;
    public const uint GlValue32824Pp = 32824u;
    public const uint GlValue10752Pq = 10752u;
    public const uint GlValue10753Pr = 10753u;
    public const uint GlValue10754Ps = 10754u;
    public const uint GlValue32823Pt = 32823u;
    public const uint GlValue32827Pu = 32827u;
    public const uint GlValue32828Pv = 32828u;
    public const uint GlValue32829Pw = 32829u;
    public const uint GlValue32830Px = 32830u;
    public const uint GlValue32831Py = 32831u;
    public const uint GlValue32832Pz = 32832u;
    public const uint GlValue32833Qa = 32833u;
    public const uint GlValue32834Qb = 32834u;
    public const uint GlValue32835Qc = 32835u;
    public const uint GlValue32836Qd = 32836u;
    public const uint GlValue32837Qe = 32837u;
    public const uint GlValue32838Qf = 32838u;
    public const uint GlValue32839Qg = 32839u;
    public const uint GlValue32840Qh = 32840u;
    public const uint GlValue32841Qi = 32841u;
    public const uint GlValue32842Qj = 32842u;
    public const uint GlValue32843Qk = 32843u;
    public const uint GlValue32844Ql = 32844u;
    public const uint GlValue32845Qm = 32845u;
    public const uint GlValue10768Qn = 10768u;
    public const uint GlValue32847Qo = 32847u;
    public const uint GlValue32848Qp = 32848u;
    public const uint GlValue32849Qq = 32849u;
    public const uint GlValue32850Qr = 32850u;
    public const uint GlValue32851Qs = 32851u;
    public const uint GlValue32852Qt = 32852u;
    public const uint GlValue32853Qu = 32853u;
    public const uint GlValue32854Qv = 32854u;
    public const uint GlValue32855Qw = 32855u;
    public const uint GlValue32856Qx = 32856u;
    public const uint GlValue32857Qy = 32857u;
    public const uint GlValue32858Qz = 32858u;
    public const uint GlValue32859Ra = 32859u;
    public const uint GlValue32860Rb = 32860u;
    public const uint GlValue32861Rc = 32861u;
    public const uint GlValue32862Rd = 32862u;
    public const uint GlValue32863Re = 32863u;
    public const uint GlValue32864Rf = 32864u;
    public const uint GlValue32865Rg = 32865u;
    public const uint GlValue32867Rh = 32867u;
    public const uint GlValue32868Ri = 32868u;
    public const uint GlValue32870Rj = 32870u;
    public const uint GlValue32871Rk = 32871u;
    public const uint GlValue32872Rl = 32872u;
    public const uint GlValue32873Rm = 32873u;
    public const uint GlValue32884Rn = 32884u;
    public const uint GlValue32885Ro = 32885u;
    public const uint GlValue32886Rp = 32886u;
    public const uint GlValue32887Rq = 32887u;
    public const uint GlValue32888Rr = 32888u;
    public const uint GlValue32889Rs = 32889u;
    public const uint GlValue32890Rt = 32890u;
    public const uint GlValue32891Ru = 32891u;
    public const uint GlValue32892Rv = 32892u;
    public const uint GlValue32894Rw = 32894u;
    public const uint GlValue32895Rx = 32895u;
    public const uint GlValue32897Ry = 32897u;
    public const uint GlValue32898Rz = 32898u;
    public const uint GlValue32899Sa = 32899u;
    public const uint GlValue32901Sb = 32901u;
    public const uint GlValue32902Sc = 32902u;
    public const uint GlValue32904Sd = 32904u;
    public const uint GlValue32905Se = 32905u;
    public const uint GlValue32906Sf = 32906u;
    public const uint GlValue32908Sg = 32908u;
    public const uint GlValue32910Sh = 32910u;
    public const uint GlValue32911Si = 32911u;
    public const uint GlValue32912Sj = 32912u;
    public const uint GlValue32913Sk = 32913u;
    public const uint GlValue32914Sl = 32914u;
    public const uint GlValue32915Sm = 32915u;
    public const uint GlValue10784Sn = 10784u;
    public const uint GlValue10785So = 10785u;
    public const uint GlValue10786Sp = 10786u;
    public const uint GlValue10787Sq = 10787u;
    public const uint GlValue10788Sr = 10788u;
    public const uint GlValue10789Ss = 10789u;
    public const uint GlValue10790St = 10790u;
    public const uint GlValue10791Su = 10791u;
    public const uint GlValue10792Sv = 10792u;
    public const uint GlValue10793Sw = 10793u;
    public const uint GlValue10794Sx = 10794u;
    public const uint GlValue10795Sy = 10795u;
    public const uint GlValue10796Sz = 10796u;
    public const uint GlValue10797Ta = 10797u;
    /// <summary>
    /// Five differently named constants here all equal 1, so swapping one for another changes
    /// nothing at the native call.
    /// </summary>
    public const uint GlValue1Tb = 1u;
    public const uint GlValue1Tc = 1u;
    public const uint GlValue1Td = 1u;
    public const uint GlValue1Te = 1u;
    public const uint GlValue1Tf = 1u;
    /// <summary>
    /// 32884 to 32915 repeats values declared earlier under the Rn to Sm names, and also fills the
    /// gaps that list skipped (32893, 32896, 32900, 32903, 32907, 32909). Either name of a pair
    /// produces the same call.
    /// </summary>
    public const uint GlValue32884Tg = 32884u;
    public const uint GlValue32885Th = 32885u;
    public const uint GlValue32886Ti = 32886u;
    public const uint GlValue32887Tj = 32887u;
    public const uint GlValue32888Tk = 32888u;
    public const uint GlValue32889Tl = 32889u;
    public const uint GlValue32890Tm = 32890u;
    public const uint GlValue32891Tn = 32891u;
    public const uint GlValue32892To = 32892u;
    public const uint GlValue32893Tp = 32893u;
    public const uint GlValue32894Tq = 32894u;
    public const uint GlValue32895Tr = 32895u;
    public const uint GlValue32896Ts = 32896u;
    public const uint GlValue32897Tt = 32897u;
    public const uint GlValue32898Tu = 32898u;
    public const uint GlValue32899Tv = 32899u;
    public const uint GlValue32900Tw = 32900u;
    public const uint GlValue32901Tx = 32901u;
    public const uint GlValue32902Ty = 32902u;
    public const uint GlValue32903Tz = 32903u;
    public const uint GlValue32904Ua = 32904u;
    public const uint GlValue32905Ub = 32905u;
    public const uint GlValue32906Uc = 32906u;
    public const uint GlValue32907Ud = 32907u;
    public const uint GlValue32908Ue = 32908u;
    public const uint GlValue32909Uf = 32909u;
    public const uint GlValue32910Ug = 32910u;
    public const uint GlValue32911Uh = 32911u;
    public const uint GlValue32912Ui = 32912u;
    public const uint GlValue32913Uj = 32913u;
    public const uint GlValue32914Uk = 32914u;
    public const uint GlValue32915Ul = 32915u;
    public const uint GlValue5130Um = 5130u;
    /// <summary>
    /// Declared out of numeric order: 32992 and 32993 come before the 32984 to 32991 run, which
    /// then resumes at 32994. Searching this list by value has to look beyond neighbouring lines.
    /// </summary>
    public const uint GlValue32992Un = 32992u;
    public const uint GlValue32993Uo = 32993u;
    public const uint GlValue32984Up = 32984u;
    public const uint GlValue32985Uq = 32985u;
    public const uint GlValue32986Ur = 32986u;
    public const uint GlValue32987Us = 32987u;
    public const uint GlValue32988Ut = 32988u;
    public const uint GlValue32989Uu = 32989u;
    public const uint GlValue32990Uv = 32990u;
    public const uint GlValue32991Uw = 32991u;
    public const uint GlValue32994Ux = 32994u;
    public const uint GlValue32995Uy = 32995u;
    public const uint GlValue32996Uz = 32996u;
    public const uint GlValue32997Va = 32997u;
    public const uint GlValue32998Vb = 32998u;
    public const uint GlValue32999Vc = 32999u;
    public const uint GlValue33000Vd = 33000u;
    public const uint GlValue33001Ve = 33001u;
    public const uint GlValue33002Vf = 33002u;
    public const uint GlValue33003Vg = 33003u;
    public const uint GlValue33004Vh = 33004u;
    /// <summary>
    /// Same numbers as GlValue3057Gi and GlValue4099Lj declared earlier.
    /// </summary>
    public const uint GlValue3057Vi = 3057u;
    public const uint GlValue4099Vj = 4099u;

    /// <summary>
    /// The marshaller pins the array for the call and the driver writes query results straight into
    /// it. The native side never receives the array length, so the array must be long enough for
    /// every value the queried name returns.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glGetDoublev")]
    public static extern void glGetDoublev(uint name, double[] values);

    /// <summary>
    /// Raw float binding, kept private; callers use the double[] wrapper below so float and double
    /// queries share one buffer type.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glGetFloatv")]
    private static extern void glGetFloatvNative(uint name, float[] values);

    /// <summary>
    /// Reads a float-valued query into a double[]. A temporary float array of the caller's length
    /// is filled natively, then each element is widened to double. Widening keeps the float's
    /// rounding, so 0.1f arrives as about 0.10000000149 rather than 0.1.
    /// </summary>
    public static void glGetFloatv(uint name, double[] values)
    {
        // The temporary buffer has the caller's length, so the native function gets the same room
        // it would have in a float array of that size.
        float[] floats = values == null ? null : new float[values.Length];
        glGetFloatvNative(name, floats);
        // The null test skips the copy when no buffer was given. With a buffer, every element is
        // copied, including those the query did not write; those are 0 in the new float array, so
        // earlier contents of the caller's array are overwritten with 0.
        for (int i = 0; floats != null && i < floats.Length; i++)
        {
            values[i] = floats[i];
        }
    }

    /// <summary>
    /// Integer form of the query; the same array-length rule as glGetDoublev applies.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glGetIntegerv")]
    public static extern void glGetIntegerv(uint name, int[] values);

    [DllImport(OpenGlLibrary, EntryPoint = "glAccum")]
    public static extern void glAccum(uint operation, float value);

    /// <summary>
    /// Starts a vertex batch that lasts until the matching glEnd. Between the two, only
    /// vertex-level calls such as glVertex, glNormal3f, glTexCoord2f and the glColor calls are
    /// valid; state calls made there record an error readable through glGetError.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glBegin")]
    public static extern void glBegin(uint mode);

    /// <summary>
    /// After binding, later glTexImage2D and glTexParameter calls on the same target apply to this
    /// texture. Passing 0 selects the default texture.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glBindTexture")]
    public static extern void glBindTexture(uint target, uint texture);

    [DllImport(OpenGlLibrary, EntryPoint = "glBlendFunc")]
    public static extern void glBlendFunc(uint sourceFactor, uint destinationFactor);

    /// <summary>
    /// Replays a display list compiled earlier under that number; a number with no list behind it
    /// does nothing.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glCallList")]
    public static extern void glCallList(uint list);

    /// <summary>
    /// Returns a pointer to a zero-terminated string owned by the driver; the wrapper below turns
    /// it into a managed string.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glGetString")]
    private static extern IntPtr glGetStringNative(uint name);

    /// <summary>
    /// Copies the driver's string into a managed string and leaves the pointer alone, because the
    /// driver owns that memory. A null pointer, which the driver returns on error or when no
    /// context is current, becomes a null string.
    /// </summary>
    public static string glGetString(uint name)
    {
        return Marshal.PtrToStringAnsi(glGetStringNative(name));
    }

    /// <summary>
    /// mask takes OR-combined single-bit values, not a sequential code.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glClear")]
    public static extern void glClear(uint mask);

    [DllImport(OpenGlLibrary, EntryPoint = "glClearColor")]
    public static extern void glClearColor(float red, float green, float blue, float alpha);

    /// <summary>
    /// OpenGL clamps depth to the range 0 to 1 and uses it on later glClear calls that include the
    /// depth bit.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glClearDepth")]
    public static extern void glClearDepth(double depth);

    /// <summary>
    /// Raw pointer form; ClipPlane below pins a double[] for it. OpenGL reads four doubles from the
    /// pointer.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glClipPlane")]
    public unsafe static extern void glClipPlane(uint plane, double* equation);

    /// <summary>
    /// Raw pointer form; DrawBitmap below supplies the pointer from a byte array.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glBitmap")]
    public unsafe static extern void glBitmap(int width, int height, float originX, float originY, float moveX, float moveY, byte* bitmap);

    [DllImport(OpenGlLibrary, EntryPoint = "glColor3f")]
    public static extern void glColor3f(float red, float green, float blue);

    /// <summary>
    /// This three-argument overload binds to the glColor3f entry point, so it behaves exactly like
    /// glColor3f. C# chooses it over the four-argument form only by argument count.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glColor3f")]
    public static extern void glColor4f(float red, float green, float blue);

    [DllImport(OpenGlLibrary, EntryPoint = "glColor4f")]
    public static extern void glColor4f(float red, float green, float blue, float alpha);

    /// <summary>
    /// Byte components map 0..255 onto 0.0..1.0, so 128 becomes about 0.502.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glColor4ub")]
    public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);

    [DllImport(OpenGlLibrary, EntryPoint = "glColorMaterial")]
    public static extern void glColorMaterial(uint face, uint mode);

    [DllImport(OpenGlLibrary, EntryPoint = "glCullFace")]
    public static extern void glCullFace(uint mode);

    [DllImport(OpenGlLibrary, EntryPoint = "glDepthFunc")]
    public static extern void glDepthFunc(uint function);

    [DllImport(OpenGlLibrary, EntryPoint = "glDisable")]
    public static extern void glDisable(uint capability);

    /// <summary>
    /// glEnable and glDisable each take one capability value per call, not a mask. glIsEnabled
    /// below reads the same state back.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glEnable")]
    public static extern void glEnable(uint capability);

    /// <summary>
    /// SetLastError makes the runtime save the thread's last Win32 error right after this call,
    /// where Marshal.GetLastWin32Error can read it. For imports without this flag, that value says
    /// nothing about the call.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glPixelZoom", SetLastError = true)]
    public static extern void glPixelZoom(float xFactor, float yFactor);

    [DllImport(OpenGlLibrary, EntryPoint = "glEnd")]
    public static extern void glEnd();

    [DllImport(OpenGlLibrary, EntryPoint = "glFlush")]
    public static extern void glFlush();

    /// <summary>
    /// Multiplies the current matrix instead of replacing it, so two calls without glLoadIdentity
    /// in between stack both frustums. zNear and zFar must be positive.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glFrustum")]
    public static extern void glFrustum(double left, double right, double bottom, double top, double zNear, double zFar);

    /// <summary>
    /// Each call returns one recorded error flag and clears it. Loop until it returns 0 to drain
    /// all pending flags.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glGetError")]
    public static extern uint glGetError();

    [DllImport(OpenGlLibrary, EntryPoint = "glHint")]
    public static extern void glHint(uint target, uint mode);

    /// <summary>
    /// Returns the GLboolean byte, nonzero when the capability is enabled and 0 otherwise. Test it
    /// against 0 rather than 1 when converting to bool.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glIsEnabled")]
    public static extern byte glIsEnabled(uint capability);

    [DllImport(OpenGlLibrary, EntryPoint = "glLightf")]
    public static extern void glLightf(uint light, uint name, float value);

    /// <summary>
    /// Raw pointer form; Light below pins a float[] for it.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glLightfv")]
    public unsafe static extern void glLightfv(uint light, uint name, float* values);

    [DllImport(OpenGlLibrary, EntryPoint = "glLightModelfv")]
    public unsafe static extern void glLightModelfv(uint name, float* values);

    [DllImport(OpenGlLibrary, EntryPoint = "glLightModeli")]
    public static extern void glLightModeli(uint name, int value);

    /// <summary>
    /// pattern is a 16-bit mask applied bit by bit along the line, with each bit repeated factor
    /// times. It has an effect only after stippling is enabled through glEnable.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glLineStipple")]
    public static extern void glLineStipple(int factor, ushort pattern);

    [DllImport(OpenGlLibrary, EntryPoint = "glLineWidth")]
    public static extern void glLineWidth(float width);

    /// <summary>
    /// Replaces whichever matrix glMatrixMode last selected.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glLoadIdentity")]
    public static extern void glLoadIdentity();

    [DllImport(OpenGlLibrary, EntryPoint = "glMaterialf")]
    public static extern void glMaterialf(uint face, uint name, float value);

    [DllImport(OpenGlLibrary, EntryPoint = "glMaterialfv")]
    public unsafe static extern void glMaterialfv(uint face, uint name, float* values);

    /// <summary>
    /// Reads 16 floats in column-major order and multiplies them onto the current matrix.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glMultMatrixf")]
    public unsafe static extern void glMultMatrixf(float* matrix);

    [DllImport(OpenGlLibrary, EntryPoint = "glMatrixMode")]
    public static extern void glMatrixMode(uint mode);

    [DllImport(OpenGlLibrary, EntryPoint = "glNormal3f")]
    public static extern void glNormal3f(float x, float y, float z);

    /// <summary>
    /// Like glFrustum, it multiplies onto the current matrix rather than replacing it.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glOrtho")]
    public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);

    [DllImport(OpenGlLibrary, EntryPoint = "glPolygonOffset")]
    public static extern void glPolygonOffset(float factor, float units);

    [DllImport(OpenGlLibrary, EntryPoint = "glPolygonMode")]
    public static extern void glPolygonMode(uint face, uint mode);

    [DllImport(OpenGlLibrary, EntryPoint = "glPopAttrib")]
    public static extern void glPopAttrib();

    [DllImport(OpenGlLibrary, EntryPoint = "glPopMatrix")]
    public static extern void glPopMatrix();

    /// <summary>
    /// Saves the attribute groups selected by the OR-combined mask onto a stack. Each push needs a
    /// matching glPopAttrib, and a push past the stack depth records an overflow error instead of
    /// saving.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glPushAttrib")]
    public static extern void glPushAttrib(uint mask);

    /// <summary>
    /// Each glPushMatrix must be balanced by a glPopMatrix under the same matrix mode; popping an
    /// empty stack records an error.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glPushMatrix")]
    public static extern void glPushMatrix();

    /// <summary>
    /// Sets the position where glBitmap and glDrawPixels place their output; the position is
    /// transformed by the current matrices.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glRasterPos3f")]
    public static extern void glRasterPos3f(float x, float y, float z);

    /// <summary>
    /// angle is in degrees, about the axis (x, y, z).
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glRotatef")]
    public static extern void glRotatef(float angle, float x, float y, float z);

    [DllImport(OpenGlLibrary, EntryPoint = "glScalef")]
    public static extern void glScalef(float x, float y, float z);

    [DllImport(OpenGlLibrary, EntryPoint = "glShadeModel")]
    public static extern void glShadeModel(uint mode);

    [DllImport(OpenGlLibrary, EntryPoint = "glTexCoord2f")]
    public static extern void glTexCoord2f(float s, float t);

    [DllImport(OpenGlLibrary, EntryPoint = "glTexEnvf")]
    public static extern void glTexEnvf(uint target, uint name, float value);

    /// <summary>
    /// Raw pointer form behind TexImage2D and TexImage2DPointer below.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glTexImage2D")]
    public unsafe static extern void glTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, void* pixels);

    [DllImport(OpenGlLibrary, EntryPoint = "glTexParameterf")]
    public static extern void glTexParameterf(uint target, uint name, float value);

    [DllImport(OpenGlLibrary, EntryPoint = "glFrontFace", SetLastError = true)]
    public static extern void glFrontFace(uint mode);

    /// <summary>
    /// value is declared uint so the uint constants pass without casts; the native parameter is a
    /// signed int of the same width.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glTexParameteri")]
    public static extern void glTexParameteri(uint target, uint name, uint value);

    [DllImport(OpenGlLibrary, EntryPoint = "glTranslatef")]
    public static extern void glTranslatef(float x, float y, float z);

    [DllImport(OpenGlLibrary, EntryPoint = "glVertex2f")]
    public static extern void glVertex2f(float x, float y);

    [DllImport(OpenGlLibrary, EntryPoint = "glVertex3f")]
    public static extern void glVertex3f(float x, float y, float z);

    /// <summary>
    /// Maps normalized device coordinates onto window pixels; x and y give the lower-left corner,
    /// counted from the bottom of the window.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glViewport")]
    public static extern void glViewport(int x, int y, int width, int height);

    /// <summary>
    /// Keeps the selection buffer pinned between calls. OpenGL keeps this address and writes hit
    /// records into it later, while drawing in selection mode and when glRenderMode leaves that
    /// mode, so the array must not move in the meantime.
    /// </summary>
    private static GCHandle selectBufferHandle;

    /// <summary>
    /// Each call frees the previous pin before pinning the new array, so at most one buffer is
    /// pinned at a time; the last one stays pinned until the next call here. size is passed on
    /// unchanged and must not exceed buffer.Length, because the native side sees only the pointer.
    /// </summary>
    public unsafe static void glSelectBuffer(int size, uint[] buffer)
    {
        if (selectBufferHandle.IsAllocated)
        {
            selectBufferHandle.Free();
        }
        // A null buffer is passed on as a null pointer, and nothing stays pinned.
        if (buffer == null)
        {
            // The pointer cast selects the extern overload below rather than calling this method
            // again.
            glSelectBuffer(size, (uint*) null);
            return;
        }
        // A pinned handle keeps the array at a fixed address across garbage collections until Free
        // runs on the next call.
        selectBufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        glSelectBuffer(size, (uint*) selectBufferHandle.AddrOfPinnedObject());
    }

    [DllImport(OpenGlLibrary, EntryPoint = "glSelectBuffer", SetLastError = true)]
    public unsafe static extern void glSelectBuffer(int size, uint* buffer);

    /// <summary>
    /// Switches render mode and returns a count from the mode being left. For selection mode this
    /// is the number of hit records written to the selection buffer, or a negative value when the
    /// buffer overflowed.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glRenderMode", SetLastError = true)]
    public static extern int glRenderMode(uint mode);

    /// <summary>
    /// Empties the name stack; glPushName and glLoadName then label the primitives drawn after
    /// them.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glInitNames", SetLastError = true)]
    public static extern void glInitNames();

    [DllImport(OpenGlLibrary, EntryPoint = "glPushName", SetLastError = true)]
    public static extern void glPushName(uint name);

    [DllImport(OpenGlLibrary, EntryPoint = "glPopName", SetLastError = true)]
    public static extern void glPopName();

    /// <summary>
    /// Replaces the top entry of the name stack, so it records an error when the stack is empty.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glLoadName", SetLastError = true)]
    public static extern void glLoadName(uint name);

    /// <summary>
    /// Reads pixels from memory the caller owns. That memory must hold width*height pixels of the
    /// given format and type; at 4 bytes a pixel, 640x480 needs 1228800 bytes.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glDrawPixels", SetLastError = true)]
    public static extern void glDrawPixels(int width, int height, uint format, uint type, IntPtr pixels);

    /// <summary>
    /// The marshaller pins the byte[] and OpenGL writes into it. The array must hold width*height
    /// pixels of the requested format and type, with each row padded to the pack alignment.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glReadPixels", SetLastError = true)]
    public static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels);

    /// <summary>
    /// This overload passes the address of one float variable, so only reads that produce a single
    /// float fit, such as a 1x1 single-component float read.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "glReadPixels", SetLastError = true)]
    public static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, ref float pixels);

    /// <summary>
    /// Pins the byte array only for the glBitmap call, which reads the bitmap before returning. A
    /// null bitmap is passed as a null pointer, the usual form with width and height 0 for moving
    /// the raster position by moveX and moveY without drawing.
    /// </summary>
    public unsafe static void DrawBitmap(int width, int height, float originX, float originY, float moveX, float moveY, byte[] bitmap)
    {
        if (bitmap == null)
        {
            glBitmap(width, height, originX, originY, moveX, moveY, null);
            return;
        }
        // fixed pins the array for the block; an empty array also yields a null pointer.
        fixed (byte* ptr = bitmap)
        {
            glBitmap(width, height, originX, originY, moveX, moveY, ptr);
        }
    }

    /// <summary>
    /// fixed pins values only for the single native call, which reads them before returning; a null
    /// or empty array becomes a null pointer. The array must hold as many floats as name requires,
    /// for example four for a color.
    /// </summary>
    public unsafe static void LightModel(uint name, float[] values)
    {
        fixed (float* ptr = values)
        {
            glLightModelfv(name, ptr);
        }
    }

    /// <summary>
    /// equation needs four doubles a, b, c, d. Once the plane is enabled, points where a*x + b*y +
    /// c*z + d is negative are clipped away.
    /// </summary>
    public unsafe static void ClipPlane(uint plane, double[] equation)
    {
        fixed (double* ptr = equation)
        {
            glClipPlane(plane, ptr);
        }
    }

    /// <summary>
    /// The length values needs depends on name: four floats for colors and positions, three for a
    /// spot direction. Parameters with a single value can use glLightf instead.
    /// </summary>
    public unsafe static void Light(uint light, uint name, float[] values)
    {
        fixed (float* ptr = values)
        {
            glLightfv(light, name, ptr);
        }
    }

    /// <summary>
    /// Same pinning and length rules as Light, applied to face and name.
    /// </summary>
    public unsafe static void Material(uint face, uint name, float[] values)
    {
        fixed (float* ptr = values)
        {
            glMaterialfv(face, name, ptr);
        }
    }

    /// <summary>
    /// matrix needs at least 16 elements read column by column, so elements 12, 13 and 14 hold the
    /// translation.
    /// </summary>
    public unsafe static void MultMatrix(float[] matrix)
    {
        fixed (float* ptr = matrix)
        {
            glMultMatrixf(ptr);
        }
    }

    /// <summary>
    /// pixels is pinned only during the call; OpenGL copies the image before returning, so the
    /// array can be reused afterward. A null or empty array passes a null pointer, which allocates
    /// the texture's storage without initial contents.
    /// </summary>
    public unsafe static void TexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, byte[] pixels)
    {
        fixed (byte* ptr = pixels)
        {
            glTexImage2D(target, level, internalFormat, width, height, border, format, type, ptr);
        }
    }

    /// <summary>
    /// For image memory the caller already holds outside the managed heap. No pin or copy is made
    /// here, so the caller must keep the memory valid for the call.
    /// </summary>
    public unsafe static void TexImage2DPointer(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, IntPtr pixels)
    {
        glTexImage2D(target, level, internalFormat, width, height, border, format, type, (void*) pixels);
    }

    /// <summary>
    /// Fills a pixel format descriptor, has GDI choose the closest supported format, reads back
    /// that format's real description and applies it to the device context. Returns true only when
    /// SetPixelFormat returns exactly 1.
    /// </summary>
    public static bool SetupPixelFormat(IntPtr deviceContext, bool drawToWindow)
    {
        int pixelFormat = -1;
        GdiNative.PixelFormatDescriptor descriptor = default(GdiNative.PixelFormatDescriptor);
        // The two branches differ only in Flags, 37 when drawToWindow is true and 40 otherwise;
        // color, accumulation and depth sizes are 32, 8 and 16 in both.
        if (drawToWindow)
        {
            descriptor = default(GdiNative.PixelFormatDescriptor);
            // Size has to be set to the marshalled struct size for the GDI calls to read the
            // descriptor.
            descriptor.Size = (ushort) Marshal.SizeOf(typeof(GdiNative.PixelFormatDescriptor));
            descriptor.Version = 1;
            descriptor.Flags = 37u;
            descriptor.PixelType = 0;
            descriptor.ColorBits = 32;
            descriptor.AccumBits = 8;
            descriptor.DepthBits = 16;
            descriptor.LayerType = 0;
        }
        else
        {
            descriptor = default(GdiNative.PixelFormatDescriptor);
            descriptor.Size = (ushort) Marshal.SizeOf(typeof(GdiNative.PixelFormatDescriptor));
            descriptor.Version = 1;
            descriptor.Flags = 40u;
            descriptor.PixelType = 0;
            descriptor.ColorBits = 32;
            descriptor.AccumBits = 8;
            descriptor.DepthBits = 16;
            descriptor.LayerType = 0;
        }
        // Returns the index of the closest matching format; the bit counts above are a request, so
        // the chosen format may differ from them.
        pixelFormat = GdiNative.ChoosePixelFormat(deviceContext, ref descriptor);
        // Overwrites descriptor with the actual fields of the chosen format, so SetPixelFormat
        // receives those rather than the request.
        int describeResult = GdiNative.DescribePixelFormat(deviceContext, pixelFormat, (uint) Marshal.SizeOf(typeof(GdiNative.PixelFormatDescriptor)), ref descriptor);
        int setResult = GdiNative.SetPixelFormat(deviceContext, pixelFormat, ref descriptor);
        // Only the exact value 1 counts as success; any other return makes the method report
        // false.
        if (setResult == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up and activates a rendering context for deviceContext. If the first MakeCurrent does
    /// not return 1, format setup, context creation and activation run once more. created is only
    /// ever set to true and never reset, so callers should pass it in as false. When
    /// SetupPixelFormat returns false, no context is created and both ref arguments keep their
    /// incoming values.
    /// </summary>
    public static void CreateGlContext(IntPtr deviceContext, ref IntPtr renderContext, ref bool created, bool drawToWindow)
    {
        int result = -1;
        // Called with two zero handles before any setup; the result is replaced by the later
        // MakeCurrent calls.
        result = NativeOpenGl.MakeCurrent(IntPtr.Zero, IntPtr.Zero);
        if (SetupPixelFormat(deviceContext, drawToWindow))
        {
            // The pixel format has to be in place before this call, because the context is created
            // for the device context's current format.
            renderContext = NativeOpenGl.CreateContext(deviceContext);
            result = NativeOpenGl.MakeCurrent(deviceContext, renderContext);
            if (result == 1)
            {
                created = true;
                return;
            }
            // The second attempt repeats all three steps, and its handle replaces the first one in
            // renderContext.
            SetupPixelFormat(deviceContext, drawToWindow);
            renderContext = NativeOpenGl.CreateContext(deviceContext);
            result = NativeOpenGl.MakeCurrent(deviceContext, renderContext);
            // If this MakeCurrent also fails, created keeps its incoming value while renderContext
            // still holds the second handle.
            if (result == 1)
            {
                created = true;
            }
        }
    }
}
