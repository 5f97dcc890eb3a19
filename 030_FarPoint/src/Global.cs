/*
 * Collects the native-interop layer for OpenGL drawing on Windows. NativeConstants2 holds uint
 * enumerant and bit-mask values in OpenGL's numbering, and NativeOpenGl holds WGL pixel-format
 * attribute numbers plus P/Invoke entry points into opengl32.dll. The rest of the file is small
 * int-backed enums and two event-handler delegates. Nothing here keeps state, because every member
 * is a constant, an extern declaration or a type. The wgl imports need an order: a context is
 * created for a device context whose pixel format is already set, and it is made current on the
 * calling thread before font lists are built or functions are looked up.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A flat table of uint constants, typed uint so they pass to native unsigned parameters without
/// casts. Values are not unique across groups: Zero, Points, None, NoError and FalseValue are all
/// 0, and DepthBufferBit equals WindowMessageNone. A value alone therefore cannot say which name
/// produced it, and a switch on a uint cannot list two such names as case labels without a
/// duplicate-label error.
/// </summary>
internal static class NativeConstants2
{
    /// <summary>
    /// Consecutive values 0x100 to 0x104 form one group. WindowMessageNone shares 0x100 with
    /// DepthBufferBit, so these values and the attribute bits can only be told apart by the call
    /// they are passed to.
    /// </summary>
    public const uint WindowMessageNone = 0x00000100;
    public const uint Load = 0x00000101;
    public const uint Return = 0x00000102;
    public const uint Mult = 0x00000103;
    public const uint Add = 0x00000104;

    /// <summary>
    /// Comparison names run 0x200 to 0x207, and their low three bits act as less, equal and greater
    /// flags: Less is 1, Equal 2 and Greater 4. So LEqual 0x203 is Less|Equal, NotEqual 0x205 is
    /// Less|Greater and GEqual 0x206 is Equal|Greater, while Never sets none of the three and
    /// Always sets all three.
    /// </summary>
    public const uint Never = 0x00000200;
    public const uint Less = 0x00000201;
    public const uint Equal = 0x00000202;
    public const uint LEqual = 0x00000203;
    public const uint Greater = 0x00000204;
    public const uint NotEqual = 0x00000205;
    public const uint GEqual = 0x00000206;
    public const uint Always = 0x00000207;

    /// <summary>
    /// Attribute bits: each is a distinct power of two from 0x1 up to 0x80000, so several combine
    /// with | and are tested with &amp;. For example, DepthBufferBit | ColorBufferBit is 0x100 |
    /// 0x4000 = 0x4100.
    /// </summary>
    public const uint CurrentBit = 0x00000001;
    public const uint PointBit = 0x00000002;
    public const uint LineBit = 0x00000004;
    public const uint PolygonBit = 0x00000008;
    public const uint PolygonStippleBit = 0x00000010;
    public const uint PixelModeBit = 0x00000020;
    public const uint LightingBit = 0x00000040;
    public const uint FogBit = 0x00000080;

    /// <summary>
    /// These three reuse 0x100, 0x200 and 0x400, the values of WindowMessageNone, Never and
    /// FrontLeft, so only the call a value goes to gives it meaning.
    /// </summary>
    public const uint DepthBufferBit = 0x00000100;
    public const uint AccumBufferBit = 0x00000200;
    public const uint StencilBufferBit = 0x00000400;

    public const uint ViewportBit = 0x00000800;
    public const uint TransformBit = 0x00001000;

    public const uint EnableBit = 0x00002000;
    public const uint ColorBufferBit = 0x00004000;

    public const uint HintBit = 0x00008000;
    public const uint EvalBit = 0x00010000;
    public const uint ListBit = 0x00020000;
    public const uint TextureBit = 0x00040000;
    public const uint ScissorBit = 0x00080000;

    /// <summary>
    /// Equals the OR of all twenty attribute bits above, from bit 0 (CurrentBit, 0x1) through bit
    /// 19 (ScissorBit, 0x80000). A bit at 0x100000 or higher would fall outside this mask.
    /// </summary>
    public const uint AllAttribBits = 0x000FFFFF;

    /// <summary>
    /// Primitive kinds are a counted sequence from 0 to 9, not flags. OR-ing two of them yields
    /// another kind (Lines | LineLoop is 1 | 2 = 3, which is LineStrip), and Points is 0, so these
    /// are compared with == only.
    /// </summary>
    public const uint Points = 0x00000000;

    public const uint Lines = 0x00000001;
    public const uint LineLoop = 0x00000002;
    public const uint LineStrip = 0x00000003;
    public const uint Triangles = 0x00000004;
    public const uint TriangleStrip = 0x00000005;
    public const uint TriangleFan = 0x00000006;
    public const uint Quads = 0x00000007;
    public const uint QuadStrip = 0x00000008;
    public const uint Polygon = 0x00000009;

    /// <summary>
    /// Zero and One share 0 and 1 with Points, Lines, None, FalseValue, TrueValue and CurrentBit,
    /// and they head the factor names that follow.
    /// </summary>
    public const uint Zero = 0x00000000;
    public const uint One = 0x00000001;

    /// <summary>
    /// Factor names run 0x300 to 0x308 in pairs where each OneMinus name is its plain name plus 1;
    /// for example, SrcAlpha is 0x302 and OneMinusSrcAlpha is 0x303. SrcAlphaSaturate 0x308 has no
    /// pair.
    /// </summary>
    public const uint SrcColor = 0x00000300;
    public const uint OneMinusSrcColor = 0x00000301;
    public const uint SrcAlpha = 0x00000302;
    public const uint OneMinusSrcAlpha = 0x00000303;
    public const uint DstAlpha = 0x00000304;
    public const uint OneMinusDstAlpha = 0x00000305;
    public const uint DstColor = 0x00000306;
    public const uint OneMinusDstColor = 0x00000307;
    public const uint SrcAlphaSaturate = 0x00000308;

    /// <summary>
    /// These are uint true and false, while NativeOpenGl declares int FalseValue and TrueValue with
    /// the same 0 and 1. Use the class whose type matches the parameter or result being compared.
    /// </summary>
    public const uint TrueValue = 0x00000001;
    public const uint FalseValue = 0x00000000;

    /// <summary>
    /// ClipPlane0 + i names plane i for i from 0 to 5; i = 6 gives 0x3006, which no constant here
    /// names.
    /// </summary>
    public const uint ClipPlane0 = 0x00003000;
    public const uint ClipPlane1 = 0x00003001;
    public const uint ClipPlane2 = 0x00003002;
    public const uint ClipPlane3 = 0x00003003;
    public const uint ClipPlane4 = 0x00003004;
    public const uint ClipPlane5 = 0x00003005;

    /// <summary>
    /// Data type codes climb by one from Byte 0x1400 to Float 0x1406. Double skips to 0x140A, and
    /// DoubleExt, written as decimal 5130, holds the same value.
    /// </summary>
    public const uint Byte = 0x00001400;
    public const uint UnsignedByte = 0x00001401;
    public const uint Short = 0x00001402;
    public const uint UnsignedShort = 0x00001403;
    public const uint Int = 0x00001404;
    public const uint UnsignedInt = 0x00001405;
    public const uint Float = 0x00001406;

    public const uint Double = 0x0000140A;

    public const uint None = 0x00000000;

    /// <summary>
    /// Buffer names run from 0x400 to 0x40C, and Aux0 + i reaches Aux3 at i = 3. FrontLeft shares
    /// 0x400 with StencilBufferBit.
    /// </summary>
    public const uint FrontLeft = 0x00000400;
    public const uint FrontRight = 0x00000401;
    public const uint BackLeft = 0x00000402;
    public const uint BackRight = 0x00000403;
    public const uint Front = 0x00000404;
    public const uint Back = 0x00000405;
    public const uint Left = 0x00000406;
    public const uint Right = 0x00000407;
    public const uint FrontAndBack = 0x00000408;
    public const uint Aux0 = 0x00000409;
    public const uint Aux1 = 0x0000040A;
    public const uint Aux2 = 0x0000040B;
    public const uint Aux3 = 0x0000040C;

    /// <summary>
    /// NoError is 0, so any nonzero code is an error; the codes from InvalidEnum to OutOfMemory run
    /// 0x500 to 0x505.
    /// </summary>
    public const uint NoError = 0x00000000;

    public const uint InvalidEnum = 0x00000500;
    public const uint InvalidValue = 0x00000501;
    public const uint InvalidOperation = 0x00000502;
    public const uint StackOverflow = 0x00000503;
    public const uint StackUnderflow = 0x00000504;
    public const uint OutOfMemory = 0x00000505;

    /// <summary>
    /// Token names run from 0x700 to 0x707, one step apart.
    /// </summary>
    public const uint PassThroughToken = 0x00000700;
    public const uint PointToken = 0x00000701;
    public const uint LineToken = 0x00000702;
    public const uint PolygonToken = 0x00000703;
    public const uint BitmapToken = 0x00000704;
    public const uint DrawPixelToken = 0x00000705;
    public const uint CopyPixelToken = 0x00000706;
    public const uint LineResetToken = 0x00000707;

    /// <summary>
    /// Small groups: Exp and Exp2 at 0x800, Cw and Ccw at 0x900, and Coeff, Order and Domain at
    /// 0xA00 to 0xA02.
    /// </summary>
    public const uint Exp = 0x00000800;
    public const uint Exp2 = 0x00000801;
    public const uint Cw = 0x00000900;
    public const uint Ccw = 0x00000901;
    public const uint Coeff = 0x00000A00;
    public const uint Order = 0x00000A01;
    public const uint Domain = 0x00000A02;
    /// <summary>
    /// From here to SelectionBufferSize, values between 0xB00 and 0xDF4 are grouped by their middle
    /// hex digits, with each family sharing a block. Current* names sit at 0xB0_, Point* names at
    /// 0xB1_ (PointSmooth 0xB10, PointSize 0xB11), Line* names at 0xB2_, and so on.
    /// </summary>
    public const uint CurrentColor = 0x00000B00;
    public const uint CurrentIndex = 0x00000B01;
    public const uint CurrentNormal = 0x00000B02;
    public const uint CurrentTextureCoords = 0x00000B03;
    public const uint CurrentRasterColor = 0x00000B04;
    public const uint CurrentRasterIndex = 0x00000B05;
    public const uint CurrentRasterTextureCoords = 0x00000B06;
    public const uint CurrentRasterPosition = 0x00000B07;
    public const uint CurrentRasterPositionValid = 0x00000B08;
    public const uint CurrentRasterDistance = 0x00000B09;
    public const uint PointSmooth = 0x00000B10;
    public const uint PointSize = 0x00000B11;
    public const uint PointSizeRange = 0x00000B12;
    public const uint PointSizeGranularity = 0x00000B13;
    public const uint LineSmooth = 0x00000B20;
    public const uint LineWidth = 0x00000B21;
    public const uint LineWidthRange = 0x00000B22;
    public const uint LineWidthGranularity = 0x00000B23;
    public const uint LineStipple = 0x00000B24;
    public const uint LineStipplePattern = 0x00000B25;
    public const uint LineStippleRepeat = 0x00000B26;
    public const uint ListMode = 0x00000B30;
    public const uint MaxListNesting = 0x00000B31;
    public const uint ListBase = 0x00000B32;
    public const uint ListIndex = 0x00000B33;
    public const uint PolygonMode = 0x00000B40;
    public const uint PolygonSmooth = 0x00000B41;
    public const uint PolygonStipple = 0x00000B42;
    public const uint EdgeFlag = 0x00000B43;
    public const uint CullFace = 0x00000B44;
    public const uint CullFaceMode = 0x00000B45;
    public const uint FrontFace = 0x00000B46;
    /// <summary>
    /// Lighting names occupy 0xB50 to 0xB57, and fog names occupy 0xB60 to 0xB66.
    /// </summary>
    public const uint Lighting = 0x00000B50;
    public const uint LightModelLocalViewer = 0x00000B51;
    public const uint LightModelTwoSide = 0x00000B52;
    public const uint LightModelAmbient = 0x00000B53;
    public const uint ShadeModel = 0x00000B54;
    public const uint ColorMaterialFace = 0x00000B55;
    public const uint ColorMaterialParameter = 0x00000B56;
    public const uint ColorMaterial = 0x00000B57;
    public const uint Fog = 0x00000B60;
    public const uint FogIndex = 0x00000B61;
    public const uint FogDensity = 0x00000B62;
    public const uint FogStart = 0x00000B63;
    public const uint FogEnd = 0x00000B64;
    public const uint FogMode = 0x00000B65;
    public const uint FogColor = 0x00000B66;
    public const uint DepthRange = 0x00000B70;
    public const uint DepthTest = 0x00000B71;
    public const uint DepthWritemask = 0x00000B72;
    public const uint DepthClearValue = 0x00000B73;
    public const uint DepthFunc = 0x00000B74;
    public const uint AccumClearValue = 0x00000B80;
    /// <summary>
    /// Stencil names run from 0xB90 to 0xB98, with the three operation names StencilFail,
    /// StencilPassDepthFail and StencilPassDepthPass at 0xB94 to 0xB96.
    /// </summary>
    public const uint StencilTest = 0x00000B90;
    public const uint StencilClearValue = 0x00000B91;
    public const uint StencilFunc = 0x00000B92;
    public const uint StencilValueMask = 0x00000B93;
    public const uint StencilFail = 0x00000B94;
    public const uint StencilPassDepthFail = 0x00000B95;
    public const uint StencilPassDepthPass = 0x00000B96;
    public const uint StencilRef = 0x00000B97;
    public const uint StencilWritemask = 0x00000B98;
    /// <summary>
    /// Matrix and stack names sit at 0xBA0 to 0xBA8, and the attribute stack depths follow at 0xBB0
    /// and 0xBB1.
    /// </summary>
    public const uint MatrixMode = 0x00000BA0;
    public const uint Normalize = 0x00000BA1;
    public const uint Viewport = 0x00000BA2;
    public const uint ModelviewStackDepth = 0x00000BA3;
    public const uint ProjectionStackDepth = 0x00000BA4;
    public const uint TextureStackDepth = 0x00000BA5;
    public const uint ModelviewMatrix = 0x00000BA6;
    public const uint ProjectionMatrix = 0x00000BA7;
    public const uint TextureMatrix = 0x00000BA8;
    public const uint AttribStackDepth = 0x00000BB0;
    public const uint ClientAttribStackDepth = 0x00000BB1;
    public const uint AlphaTest = 0x00000BC0;
    public const uint AlphaTestFunc = 0x00000BC1;
    public const uint AlphaTestRef = 0x00000BC2;
    public const uint Dither = 0x00000BD0;
    public const uint BlendDst = 0x00000BE0;
    public const uint BlendSrc = 0x00000BE1;
    public const uint Blend = 0x00000BE2;
    public const uint LogicOpMode = 0x00000BF0;
    public const uint IndexLogicOp = 0x00000BF1;
    public const uint ColorLogicOp = 0x00000BF2;
    public const uint AuxBuffers = 0x00000C00;
    public const uint DrawBuffer = 0x00000C01;
    public const uint ReadBuffer = 0x00000C02;
    public const uint ScissorBox = 0x00000C10;
    public const uint ScissorTest = 0x00000C11;
    public const uint IndexClearValue = 0x00000C20;
    public const uint IndexWritemask = 0x00000C21;
    public const uint ColorClearValue = 0x00000C22;
    public const uint ColorWritemask = 0x00000C23;
    public const uint IndexMode = 0x00000C30;
    public const uint RgbaMode = 0x00000C31;
    public const uint Doublebuffer = 0x00000C32;
    public const uint Stereo = 0x00000C33;
    public const uint RenderMode = 0x00000C40;
    public const uint PerspectiveCorrectionHint = 0x00000C50;
    public const uint PointSmoothHint = 0x00000C51;
    public const uint LineSmoothHint = 0x00000C52;
    public const uint PolygonSmoothHint = 0x00000C53;
    public const uint FogHint = 0x00000C54;
    public const uint TextureGenS = 0x00000C60;
    public const uint TextureGenT = 0x00000C61;
    public const uint TextureGenR = 0x00000C62;
    public const uint TextureGenQ = 0x00000C63;
    /// <summary>
    /// Each PixelMap*Size name is its map name plus 0x40: PixelMapIToI 0xC70 pairs with
    /// PixelMapIToISize 0xCB0, and PixelMapAToA 0xC79 pairs with PixelMapAToASize 0xCB9.
    /// </summary>
    public const uint PixelMapIToI = 0x00000C70;
    public const uint PixelMapSToS = 0x00000C71;
    public const uint PixelMapIToR = 0x00000C72;
    public const uint PixelMapIToG = 0x00000C73;
    public const uint PixelMapIToB = 0x00000C74;
    public const uint PixelMapIToA = 0x00000C75;
    public const uint PixelMapRToR = 0x00000C76;
    public const uint PixelMapGToG = 0x00000C77;
    public const uint PixelMapBToB = 0x00000C78;
    public const uint PixelMapAToA = 0x00000C79;
    public const uint PixelMapIToISize = 0x00000CB0;
    public const uint PixelMapSToSSize = 0x00000CB1;
    public const uint PixelMapIToRSize = 0x00000CB2;
    public const uint PixelMapIToGSize = 0x00000CB3;
    public const uint PixelMapIToBSize = 0x00000CB4;
    public const uint PixelMapIToASize = 0x00000CB5;
    public const uint PixelMapRToRSize = 0x00000CB6;
    public const uint PixelMapGToGSize = 0x00000CB7;
    public const uint PixelMapBToBSize = 0x00000CB8;
    public const uint PixelMapAToASize = 0x00000CB9;
    /// <summary>
    /// Each Pack name equals its Unpack counterpart plus 0x10; for example, UnpackAlignment is
    /// 0xCF5 and PackAlignment is 0xD05.
    /// </summary>
    public const uint UnpackSwapBytes = 0x00000CF0;
    public const uint UnpackLsbFirst = 0x00000CF1;
    public const uint UnpackRowLength = 0x00000CF2;
    public const uint UnpackSkipRows = 0x00000CF3;
    public const uint UnpackSkipPixels = 0x00000CF4;
    public const uint UnpackAlignment = 0x00000CF5;
    public const uint PackSwapBytes = 0x00000D00;
    public const uint PackLsbFirst = 0x00000D01;
    public const uint PackRowLength = 0x00000D02;
    public const uint PackSkipRows = 0x00000D03;
    public const uint PackSkipPixels = 0x00000D04;
    public const uint PackAlignment = 0x00000D05;
    public const uint MapColor = 0x00000D10;
    public const uint MapStencil = 0x00000D11;
    public const uint IndexShift = 0x00000D12;
    public const uint IndexOffset = 0x00000D13;
    /// <summary>
    /// Scale and bias come in pairs where Bias is Scale plus 1 (RedScale 0xD14, RedBias 0xD15).
    /// ZoomX and ZoomY take 0xD16 and 0xD17, between the red and green pairs.
    /// </summary>
    public const uint RedScale = 0x00000D14;
    public const uint RedBias = 0x00000D15;
    public const uint ZoomX = 0x00000D16;
    public const uint ZoomY = 0x00000D17;
    public const uint GreenScale = 0x00000D18;
    public const uint GreenBias = 0x00000D19;
    public const uint BlueScale = 0x00000D1A;
    public const uint BlueBias = 0x00000D1B;
    public const uint AlphaScale = 0x00000D1C;
    public const uint AlphaBias = 0x00000D1D;
    public const uint DepthScale = 0x00000D1E;
    public const uint DepthBias = 0x00000D1F;
    /// <summary>
    /// Limit names run one step apart from 0xD30 to 0xD3B.
    /// </summary>
    public const uint MaxEvalOrder = 0x00000D30;
    public const uint MaxLights = 0x00000D31;
    public const uint MaxClipPlanes = 0x00000D32;
    public const uint MaxTextureSize = 0x00000D33;
    public const uint MaxPixelMapTable = 0x00000D34;
    public const uint MaxAttribStackDepth = 0x00000D35;
    public const uint MaxModelviewStackDepth = 0x00000D36;
    public const uint MaxNameStackDepth = 0x00000D37;
    public const uint MaxProjectionStackDepth = 0x00000D38;
    public const uint MaxTextureStackDepth = 0x00000D39;
    public const uint MaxViewportDims = 0x00000D3A;
    public const uint MaxClientAttribStackDepth = 0x00000D3B;
    /// <summary>
    /// Bit-count names run one step apart from 0xD50 to 0xD5B.
    /// </summary>
    public const uint SubpixelBits = 0x00000D50;
    public const uint IndexBits = 0x00000D51;
    public const uint RedBits = 0x00000D52;
    public const uint GreenBits = 0x00000D53;
    public const uint BlueBits = 0x00000D54;
    public const uint AlphaBits = 0x00000D55;
    public const uint DepthBits = 0x00000D56;
    public const uint StencilBits = 0x00000D57;
    public const uint AccumRedBits = 0x00000D58;
    public const uint AccumGreenBits = 0x00000D59;
    public const uint AccumBlueBits = 0x00000D5A;
    public const uint AccumAlphaBits = 0x00000D5B;
    public const uint NameStackDepth = 0x00000D70;
    public const uint AutoNormal = 0x00000D80;
    /// <summary>
    /// Each Map2 name equals the matching Map1 name plus 0x20: Map1Color4 0xD90 pairs with
    /// Map2Color4 0xDB0, and Map1Vertex4 0xD98 pairs with Map2Vertex4 0xDB8.
    /// </summary>
    public const uint Map1Color4 = 0x00000D90;
    public const uint Map1Index = 0x00000D91;
    public const uint Map1Normal = 0x00000D92;
    public const uint Map1TextureCoord1 = 0x00000D93;
    public const uint Map1TextureCoord2 = 0x00000D94;
    public const uint Map1TextureCoord3 = 0x00000D95;
    public const uint Map1TextureCoord4 = 0x00000D96;
    public const uint Map1Vertex3 = 0x00000D97;
    public const uint Map1Vertex4 = 0x00000D98;
    public const uint Map2Color4 = 0x00000DB0;
    public const uint Map2Index = 0x00000DB1;
    public const uint Map2Normal = 0x00000DB2;
    public const uint Map2TextureCoord1 = 0x00000DB3;
    public const uint Map2TextureCoord2 = 0x00000DB4;
    public const uint Map2TextureCoord3 = 0x00000DB5;
    public const uint Map2TextureCoord4 = 0x00000DB6;
    public const uint Map2Vertex3 = 0x00000DB7;
    public const uint Map2Vertex4 = 0x00000DB8;
    /// <summary>
    /// Grid names alternate between Map1 and Map2 across 0xDD0 to 0xDD3.
    /// </summary>
    public const uint Map1GridDomain = 0x00000DD0;
    public const uint Map1GridSegments = 0x00000DD1;
    public const uint Map2GridDomain = 0x00000DD2;
    public const uint Map2GridSegments = 0x00000DD3;
    public const uint Texture1D = 0x00000DE0;
    public const uint Texture2D = 0x00000DE1;
    /// <summary>
    /// Feedback and selection buffer names run from 0xDF0 to 0xDF4.
    /// </summary>
    public const uint FeedbackBufferPointer = 0x00000DF0;
    public const uint FeedbackBufferSize = 0x00000DF1;
    public const uint FeedbackBufferType = 0x00000DF2;
    public const uint SelectionBufferPointer = 0x00000DF3;
    public const uint SelectionBufferSize = 0x00000DF4;
    /// <summary>
    /// TextureWidth 0x1000 and TextureHeight 0x1001 are followed by TextureInternalFormat at
    /// 0x1003, which leaves 0x1002 unnamed.
    /// </summary>
    public const uint TextureWidth = 0x00001000;
    public const uint TextureHeight = 0x00001001;
    public const uint TextureInternalFormat = 0x00001003;
    public const uint TextureBorderColor = 0x00001004;
    public const uint TextureBorder = 0x00001005;
    /// <summary>
    /// DontCare, Fastest and Nicest take 0x1100 to 0x1102.
    /// </summary>
    public const uint DontCare = 0x00001100;
    public const uint Fastest = 0x00001101;
    public const uint Nicest = 0x00001102;
    /// <summary>
    /// Light0 + i names light i for i from 0 to 7. Light0 is 0x4000, the same value as
    /// ColorBufferBit.
    /// </summary>
    public const uint Light0 = 0x00004000;
    public const uint Light1 = 0x00004001;
    public const uint Light2 = 0x00004002;
    public const uint Light3 = 0x00004003;
    public const uint Light4 = 0x00004004;
    public const uint Light5 = 0x00004005;
    public const uint Light6 = 0x00004006;
    public const uint Light7 = 0x00004007;
    /// <summary>
    /// Light parameter names run from 0x1200 to 0x1209, with Ambient first and QuadraticAttenuation
    /// last.
    /// </summary>
    public const uint Ambient = 0x00001200;
    public const uint Diffuse = 0x00001201;
    public const uint Specular = 0x00001202;
    public const uint Position = 0x00001203;
    public const uint SpotDirection = 0x00001204;
    public const uint SpotExponent = 0x00001205;
    public const uint SpotCutoff = 0x00001206;
    public const uint ConstantAttenuation = 0x00001207;
    public const uint LinearAttenuation = 0x00001208;
    public const uint QuadraticAttenuation = 0x00001209;
    public const uint Compile = 0x00001300;
    public const uint CompileAndExecute = 0x00001301;
    /// <summary>
    /// Sixteen logic-op names fill 0x1500 to 0x150F, and the low four bits read as a truth table
    /// over a source bit s and a destination bit d. Bit 0 covers s=1,d=1, bit 1 covers s=1,d=0, bit
    /// 2 covers s=0,d=1 and bit 3 covers s=0,d=0. For example, And 0x1501 sets only bit 0, Xor
    /// 0x1506 sets bits 1 and 2, and Copy 0x1503 sets the two bits where s is 1.
    /// </summary>
    public const uint Clear = 0x00001500;
    public const uint And = 0x00001501;
    public const uint AndReverse = 0x00001502;
    public const uint Copy = 0x00001503;
    public const uint AndInverted = 0x00001504;
    public const uint Noop = 0x00001505;
    public const uint Xor = 0x00001506;
    public const uint Or = 0x00001507;
    public const uint Nor = 0x00001508;
    public const uint Equiv = 0x00001509;
    public const uint Invert = 0x0000150A;
    public const uint OrReverse = 0x0000150B;
    public const uint CopyInverted = 0x0000150C;
    public const uint OrInverted = 0x0000150D;
    public const uint Nand = 0x0000150E;
    public const uint Set = 0x0000150F;
    /// <summary>
    /// Material names run from 0x1600 to 0x1603. The matrix mode names Modelview, Projection and
    /// Texture take 0x1700 to 0x1702.
    /// </summary>
    public const uint Emission = 0x00001600;
    public const uint Shininess = 0x00001601;
    public const uint AmbientAndDiffuse = 0x00001602;
    public const uint ColorIndexes = 0x00001603;
    public const uint Modelview = 0x00001700;
    public const uint Projection = 0x00001701;
    public const uint Texture = 0x00001702;
    /// <summary>
    /// Color, Depth and Stencil take 0x1800 to 0x1802, followed by the format names from ColorIndex
    /// 0x1900 to LuminanceAlpha 0x190A.
    /// </summary>
    public const uint Color = 0x00001800;
    public const uint Depth = 0x00001801;
    public const uint Stencil = 0x00001802;
    public const uint ColorIndex = 0x00001900;
    public const uint StencilIndex = 0x00001901;
    public const uint DepthComponent = 0x00001902;
    public const uint Red = 0x00001903;
    public const uint Green = 0x00001904;
    public const uint Blue = 0x00001905;
    public const uint Alpha = 0x00001906;
    public const uint Rgb = 0x00001907;
    public const uint Rgba = 0x00001908;
    public const uint Luminance = 0x00001909;
    public const uint LuminanceAlpha = 0x0000190A;
    /// <summary>
    /// Four small groups sit 0x100 apart: Bitmap at 0x1A00, Point, Line and Fill at 0x1B00 to
    /// 0x1B02, Render, Feedback and Select at 0x1C00, and Flat and Smooth at 0x1D00.
    /// </summary>
    public const uint Bitmap = 0x00001A00;
    public const uint Point = 0x00001B00;
    public const uint Line = 0x00001B01;
    public const uint Fill = 0x00001B02;
    public const uint Render = 0x00001C00;
    public const uint Feedback = 0x00001C01;
    public const uint Select = 0x00001C02;
    public const uint Flat = 0x00001D00;
    public const uint Smooth = 0x00001D01;
    /// <summary>
    /// Keep, Replace, Incr and Decr take 0x1E00 to 0x1E03.
    /// </summary>
    public const uint Keep = 0x00001E00;
    public const uint Replace = 0x00001E01;
    public const uint Incr = 0x00001E02;
    public const uint Decr = 0x00001E03;
    /// <summary>
    /// String names from Vendor to Extensions run 0x1F00 to 0x1F03.
    /// </summary>
    public const uint Vendor = 0x00001F00;
    public const uint Renderer = 0x00001F01;
    public const uint Version = 0x00001F02;
    public const uint Extensions = 0x00001F03;
    /// <summary>
    /// CoordS to CoordQ take 0x2000 to 0x2003. CoordS shares 8192 with
    /// NativeOpenGl.NumberPixelFormats, although the two sit in different classes.
    /// </summary>
    public const uint CoordS = 0x00002000;
    public const uint CoordT = 0x00002001;
    public const uint CoordR = 0x00002002;
    public const uint CoordQ = 0x00002003;
    public const uint Modulate = 0x00002100;
    public const uint Decal = 0x00002101;
    public const uint TextureEnvMode = 0x00002200;
    public const uint TextureEnvColor = 0x00002201;
    public const uint TextureEnv = 0x00002300;
    public const uint EyeLinear = 0x00002400;
    public const uint ObjectLinear = 0x00002401;
    public const uint SphereMap = 0x00002402;
    public const uint TextureGenMode = 0x00002500;
    public const uint ObjectPlane = 0x00002501;
    public const uint EyePlane = 0x00002502;
    /// <summary>
    /// Nearest and Linear are 0x2600 and 0x2601. In the mipmap names at 0x2700 to 0x2703, bit 0 is
    /// set when the first word is Linear and bit 1 when the second word is, so LinearMipmapNearest
    /// is 0x2701 and NearestMipmapLinear is 0x2702.
    /// </summary>
    public const uint Nearest = 0x00002600;
    public const uint Linear = 0x00002601;
    public const uint NearestMipmapNearest = 0x00002700;
    public const uint LinearMipmapNearest = 0x00002701;
    public const uint NearestMipmapLinear = 0x00002702;
    public const uint LinearMipmapLinear = 0x00002703;
    /// <summary>
    /// Filter and wrap parameter names run from 0x2800 to 0x2803, and Clamp and Repeat are 0x2900
    /// and 0x2901.
    /// </summary>
    public const uint TextureMagFilter = 0x00002800;
    public const uint TextureMinFilter = 0x00002801;
    public const uint TextureWrapS = 0x00002802;
    public const uint TextureWrapT = 0x00002803;
    public const uint Clamp = 0x00002900;
    public const uint Repeat = 0x00002901;

    /// <summary>
    /// Client attribute bits: ClientPixelStoreBit 1 and ClientVertexArrayBit 2 combine with |.
    /// ClientAllAttribBits is uint.MaxValue, 0xFFFFFFFF, which sets every bit rather than only
    /// these two.
    /// </summary>
    public const uint ClientPixelStoreBit = 0x00000001;
    public const uint ClientVertexArrayBit = 0x00000002;
    public const uint ClientAllAttribBits = uint.MaxValue;
    /// <summary>
    /// Values from here on are written in decimal: PolygonOffsetFactor 32824 is 0x8038,
    /// PolygonOffsetUnits 10752 is 0x2A00 and PolygonOffsetFill 32823 is 0x8037.
    /// </summary>
    public const uint PolygonOffsetFactor = 32824;
    public const uint PolygonOffsetUnits = 10752;
    public const uint PolygonOffsetPoint = 10753;
    public const uint PolygonOffsetLine = 10754;
    public const uint PolygonOffsetFill = 32823;
    /// <summary>
    /// Internal format names run from Alpha4 32827 (0x803B) to Rgba16 32859 (0x805B) and skip
    /// 32846. R3G3B2 stands apart at 10768 (0x2A10).
    /// </summary>
    public const uint Alpha4 = 32827;
    public const uint Alpha8 = 32828;
    public const uint Alpha12 = 32829;
    public const uint Alpha16 = 32830;
    public const uint Luminance4 = 32831;
    public const uint Luminance8 = 32832;
    public const uint Luminance12 = 32833;
    public const uint Luminance16 = 32834;
    public const uint Luminance4Alpha4 = 32835;
    public const uint Luminance6Alpha2 = 32836;
    public const uint Luminance8Alpha8 = 32837;
    public const uint Luminance12Alpha4 = 32838;
    public const uint Luminance12Alpha12 = 32839;
    public const uint Luminance16Alpha16 = 32840;
    public const uint Intensity = 32841;
    public const uint Intensity4 = 32842;
    public const uint Intensity8 = 32843;
    public const uint Intensity12 = 32844;
    public const uint Intensity16 = 32845;
    public const uint R3G3B2 = 10768;
    public const uint Rgb4 = 32847;
    public const uint Rgb5 = 32848;
    public const uint Rgb8 = 32849;
    public const uint Rgb10 = 32850;
    public const uint Rgb12 = 32851;
    public const uint Rgb16 = 32852;
    public const uint Rgba2 = 32853;
    public const uint Rgba4 = 32854;
    public const uint Rgb5A1 = 32855;
    public const uint Rgba8 = 32856;
    public const uint Rgb10A2 = 32857;
    public const uint Rgba12 = 32858;
    public const uint Rgba16 = 32859;
    /// <summary>
    /// Texture size names take 32860 to 32865, and ProxyTexture1D resumes at 32867, which leaves
    /// 32866 unnamed.
    /// </summary>
    public const uint TextureRedSize = 32860;
    public const uint TextureGreenSize = 32861;
    public const uint TextureBlueSize = 32862;
    public const uint TextureAlphaSize = 32863;
    public const uint TextureLuminanceSize = 32864;
    public const uint TextureIntensitySize = 32865;
    public const uint ProxyTexture1D = 32867;
    public const uint ProxyTexture2D = 32868;
    public const uint TexturePriority = 32870;
    public const uint TextureResident = 32871;
    public const uint TextureBinding1D = 32872;
    public const uint TextureBinding2D = 32873;
    /// <summary>
    /// Array names start at 32884. In the size, type and stride run that follows, the skipped
    /// values 32893, 32896, 32900, 32903, 32907 and 32909 are exactly the ones the *CountExt names
    /// further down use.
    /// </summary>
    public const uint VertexArray = 32884;
    public const uint NormalArray = 32885;
    public const uint ColorArray = 32886;
    public const uint IndexArray = 32887;
    public const uint TextureCoordArray = 32888;
    public const uint EdgeFlagArray = 32889;
    public const uint VertexArraySize = 32890;
    public const uint VertexArrayType = 32891;
    public const uint VertexArrayStride = 32892;
    public const uint NormalArrayType = 32894;
    public const uint NormalArrayStride = 32895;
    public const uint ColorArraySize = 32897;
    public const uint ColorArrayType = 32898;
    public const uint ColorArrayStride = 32899;
    public const uint IndexArrayType = 32901;
    public const uint IndexArrayStride = 32902;
    public const uint TextureCoordArraySize = 32904;
    public const uint TextureCoordArrayType = 32905;
    public const uint TextureCoordArrayStride = 32906;
    public const uint EdgeFlagArrayStride = 32908;
    /// <summary>
    /// Pointer names run from 32910 to 32915 in the same array order as the names above.
    /// </summary>
    public const uint VertexArrayPointer = 32910;
    public const uint NormalArrayPointer = 32911;
    public const uint ColorArrayPointer = 32912;
    public const uint IndexArrayPointer = 32913;
    public const uint TextureCoordArrayPointer = 32914;
    public const uint EdgeFlagArrayPointer = 32915;
    /// <summary>
    /// Fourteen layout names run one apart from V2f 10784 (0x2A20) to T4fC4fN3fV4f 10797 (0x2A2D).
    /// </summary>
    public const uint V2f = 10784;
    public const uint V3f = 10785;
    public const uint C4ubV2f = 10786;
    public const uint C4ubV3f = 10787;
    public const uint C3fV3f = 10788;
    public const uint N3fV3f = 10789;
    public const uint C4fN3fV3f = 10790;
    public const uint T2fV3f = 10791;
    public const uint T4fV4f = 10792;
    public const uint T2fC4ubV3f = 10793;
    public const uint T2fC3fV3f = 10794;
    public const uint T2fN3fV3f = 10795;
    public const uint T2fC4fN3fV3f = 10796;
    public const uint T4fC4fN3fV4f = 10797;

    /// <summary>
    /// These five are each 1 rather than values in a numbered range like their neighbours, and they
    /// share 1 with One, TrueValue and Lines.
    /// </summary>
    public const uint ExtVertexArray = 1;
    public const uint ExtBgra = 1;
    public const uint ExtPalettedTexture = 1;
    public const uint WinSwapHint = 1;
    public const uint WinDrawRangeElements = 1;
    /// <summary>
    /// Each *Ext name equals the same name without Ext (for example, VertexArrayExt and VertexArray
    /// are both 32884), so the two forms carry the same value. The *CountExt names have no plain
    /// counterpart.
    /// </summary>
    public const uint VertexArrayExt = 32884;
    public const uint NormalArrayExt = 32885;
    public const uint ColorArrayExt = 32886;
    public const uint IndexArrayExt = 32887;
    public const uint TextureCoordArrayExt = 32888;
    public const uint EdgeFlagArrayExt = 32889;
    public const uint VertexArraySizeExt = 32890;
    public const uint VertexArrayTypeExt = 32891;
    public const uint VertexArrayStrideExt = 32892;
    public const uint VertexArrayCountExt = 32893;
    public const uint NormalArrayTypeExt = 32894;
    public const uint NormalArrayStrideExt = 32895;
    public const uint NormalArrayCountExt = 32896;
    public const uint ColorArraySizeExt = 32897;
    public const uint ColorArrayTypeExt = 32898;
    public const uint ColorArrayStrideExt = 32899;
    public const uint ColorArrayCountExt = 32900;
    public const uint IndexArrayTypeExt = 32901;
    public const uint IndexArrayStrideExt = 32902;
    public const uint IndexArrayCountExt = 32903;
    public const uint TextureCoordArraySizeExt = 32904;
    public const uint TextureCoordArrayTypeExt = 32905;
    public const uint TextureCoordArrayStrideExt = 32906;
    public const uint TextureCoordArrayCountExt = 32907;
    public const uint EdgeFlagArrayStrideExt = 32908;
    public const uint EdgeFlagArrayCountExt = 32909;
    public const uint VertexArrayPointerExt = 32910;
    public const uint NormalArrayPointerExt = 32911;
    public const uint ColorArrayPointerExt = 32912;
    public const uint IndexArrayPointerExt = 32913;
    public const uint TextureCoordArrayPointerExt = 32914;
    public const uint EdgeFlagArrayPointerExt = 32915;

    /// <summary>
    /// 5130 is 0x140A, the same value as Double.
    /// </summary>
    public const uint DoubleExt = 5130;

    /// <summary>
    /// BgrExt 32992 (0x80E0) and BgraExt 32993 sit between the ColorTable*Ext names at 32984 to
    /// 32991 and the ColorIndex*Ext names at 32994 to 32999.
    /// </summary>
    public const uint BgrExt = 32992;
    public const uint BgraExt = 32993;
    public const uint ColorTableFormatExt = 32984;
    public const uint ColorTableWidthExt = 32985;
    public const uint ColorTableRedSizeExt = 32986;
    public const uint ColorTableGreenSizeExt = 32987;
    public const uint ColorTableBlueSizeExt = 32988;
    public const uint ColorTableAlphaSizeExt = 32989;
    public const uint ColorTableLuminanceSizeExt = 32990;
    public const uint ColorTableIntensitySizeExt = 32991;
    public const uint ColorIndex1Ext = 32994;
    public const uint ColorIndex2Ext = 32995;
    public const uint ColorIndex4Ext = 32996;
    public const uint ColorIndex8Ext = 32997;
    public const uint ColorIndex12Ext = 32998;
    public const uint ColorIndex16Ext = 32999;
    /// <summary>
    /// The *Win names run one apart from 33000 to 33004.
    /// </summary>
    public const uint MaxElementsVerticesWin = 33000;
    public const uint MaxElementsIndicesWin = 33001;
    public const uint PhongWin = 33002;
    public const uint PhongHintWin = 33003;
    public const uint FogSpecularTextureWin = 33004;
    /// <summary>
    /// 3057 is 0xBF1, the same value as IndexLogicOp.
    /// </summary>
    public const uint LogicOp = 3057;
    /// <summary>
    /// 4099 is 0x1003, the same value as TextureInternalFormat.
    /// </summary>
    public const uint TextureComponents = 4099;
    /// <summary>
    /// Multisample and MultisampleArb are both 32925, which is 0x809D.
    /// </summary>
    public const uint Multisample = 32925;
    public const uint MultisampleArb = 32925;
}

/// <summary>
/// Holds P/Invoke bindings to opengl32.dll together with WGL pixel-format attribute numbers. Each
/// import binds to its exported wgl name through EntryPoint, so the managed method names can differ
/// from the native ones. The int results follow Win32 BOOL, where any nonzero value means success.
/// </summary>
internal static class NativeOpenGl
{
    // OpenGL32.dll functions
    private const string OpenGlLibrary = "opengl32.dll";

    /// <summary>
    /// These are int counterparts for the BOOL results below. Test result != FalseValue, since
    /// success can be any nonzero value and need not equal TrueValue.
    /// </summary>
    public const int FalseValue = 0;
    public const int TrueValue = 1;

    /// <summary>
    /// Attribute names start at 8192 (0x2000) and step by one through Transparent at 8202 (0x200A).
    /// 8203 has no name here, and the Transparent*Value names jump ahead to 8247 through 8251.
    /// </summary>
    public const uint NumberPixelFormats = 8192;
    public const uint DrawToWindow = 8193;
    public const uint DrawToBitmap = 8194;
    public const uint Acceleration = 8195;
    public const uint NeedPalette = 8196;
    public const uint NeedSystemPalette = 8197;
    public const uint SwapLayerBuffers = 8198;
    public const uint SwapMethod = 8199;
    public const uint NumberOverlays = 8200;
    public const uint NumberUnderlays = 8201;
    public const uint Transparent = 8202;

    public const uint TransparentRedValue = 8247;
    public const uint TransparentGreenValue = 8248;
    public const uint TransparentBlueValue = 8249;
    public const uint TransparentAlphaValue = 8250;
    public const uint TransparentIndexValue = 8251;

    /// <summary>
    /// The run resumes at ShareDepth 8204 and continues without gaps to TypeColorIndex 8236.
    /// </summary>
    public const uint ShareDepth = 8204;
    public const uint ShareStencil = 8205;
    public const uint ShareAccum = 8206;
    public const uint SupportGdi = 8207;
    public const uint SupportOpenGl = 8208;
    public const uint DoubleBuffer = 8209;
    public const uint Stereo = 8210;
    public const uint PixelType = 8211;
    public const uint ColorBits = 8212;
    public const uint RedBits = 8213;
    public const uint RedShift = 8214;
    public const uint GreenBits = 8215;

    public const uint GreenShift = 8216;
    public const uint BlueBits = 8217;
    public const uint BlueShift = 8218;
    public const uint AlphaBits = 8219;
    public const uint AlphaShift = 8220;
    public const uint AccumBits = 8221;
    public const uint AccumRedBits = 8222;
    public const uint AccumGreenBits = 8223;

    public const uint AccumBlueBits = 8224;
    public const uint AccumAlphaBits = 8225;
    public const uint DepthBits = 8226;
    public const uint StencilBits = 8227;
    public const uint AuxBuffers = 8228;
    /// <summary>
    /// These are value names rather than attribute names. The three acceleration levels at 8229 to
    /// 8231 pair with Acceleration, SwapExchange to SwapUndefined at 8232 to 8234 pair with
    /// SwapMethod, and TypeRgba and TypeColorIndex pair with PixelType.
    /// </summary>
    public const uint NoAcceleration = 8229;
    public const uint GenericAcceleration = 8230;
    public const uint FullAcceleration = 8231;
    public const uint SwapExchange = 8232;
    public const uint SwapCopy = 8233;
    public const uint SwapUndefined = 8234;
    public const uint TypeRgba = 8235;
    public const uint TypeColorIndex = 8236;

    /// <summary>
    /// SampleBuffers 8257 (0x2041) and Samples 8258 stand apart from the run above.
    /// </summary>
    public const uint SampleBuffers = 8257;
    public const uint Samples = 8258;

    #region Win32 Imports

    /// <summary>
    /// Returns a new rendering-context handle for hdc, or IntPtr.Zero on failure. hdc must already
    /// have its pixel format set, and the returned handle stays valid until DeleteContext frees it.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglCreateContext")]
    public static extern IntPtr CreateContext(IntPtr hdc);

    /// <summary>
    /// Frees a context made by CreateContext and returns nonzero on success. A context that is
    /// current on another thread cannot be deleted.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglDeleteContext")]
    public static extern int DeleteContext(IntPtr hglrc);

    /// <summary>
    /// Returns the device context tied to the calling thread's current rendering context, or
    /// IntPtr.Zero when no context is current.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglGetCurrentDC")]
    public static extern IntPtr GetCurrentDC();

    /// <summary>
    /// Binds hglrc to hdc for the calling thread only and returns nonzero on success. Passing
    /// IntPtr.Zero as hglrc releases the thread's current context, and hdc must use the pixel
    /// format hglrc was created with.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglMakeCurrent")]
    public static extern int MakeCurrent(IntPtr hdc, IntPtr hglrc);

    /// <summary>
    /// Exchanges the front and back buffers of a double-buffered hdc and returns nonzero on
    /// success.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglSwapBuffers")]
    public static extern int SwapBuffers(IntPtr hdc);

    /// <summary>
    /// Builds count display lists from the font selected into hdc, using glyphs first to
    /// first+count-1 and list numbers starting at listbase. For example, first 32, count 96 and
    /// listbase 1000 fill lists 1000 to 1095 with characters 32 to 127. A context must be current.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglUseFontBitmaps")]
    public static extern int UseFontBitmaps(IntPtr hdc, uint count, uint first, uint listbase);

    /// <summary>
    /// Works like UseFontBitmaps but builds outline glyphs. deviation is the allowed chordal
    /// distance from the true outline, extrusion is the depth along negative z, and format chooses
    /// lines or polygons. lpgmf is either IntPtr.Zero or points to count GLYPHMETRICSFLOAT entries
    /// that receive the metrics.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglUseFontOutlines")]
    public static extern int UseFontOutlines(IntPtr hdc, uint count, uint first, uint listbase, float deviation, float extrusion, int format, IntPtr lpgmf);

    /// <summary>
    /// Looks up an extension function by name for the current context and returns IntPtr.Zero when
    /// the function is unavailable. The name marshals as an ANSI string, the DllImport default,
    /// which matches the native narrow-string parameter. Addresses can differ per pixel format.
    /// </summary>
    [DllImport(OpenGlLibrary, EntryPoint = "wglGetProcAddress")]
    public static extern IntPtr GetProcAddress(string name);

    /// <summary>
    /// Managed signature that a native function pointer can be converted to with
    /// Marshal.GetDelegateForFunctionPointer. It takes a device context and returns a string.
    /// </summary>
    public delegate string StringQueryDelegate(IntPtr hdc);

    /// <summary>
    /// The arrays marshal as pointers to their first elements, and the ref ints marshal as pointers
    /// the native side can write back through. count should not exceed the lengths of first and
    /// width.
    /// </summary>
    public delegate int PixelFormatQueryDelegate(IntPtr hdc, uint[] first, float[] width, int count, ref int minCharacter, ref int defaultCharacter);

    #endregion
}

/// <summary>
/// Three selection modes stored as int; Single (0) is also default(SelectionMode2).
/// </summary>
internal enum SelectionMode2 : int
{
    Single = 0,
    Multiple = 1,
    Extended = 2
}

/// <summary>
/// Ascending is 0, so a field that is never assigned reads as Ascending, not Unsorted (2).
/// </summary>
internal enum SortOrder : int
{
    Ascending = 0,
    Descending = 1,
    Unsorted = 2
}

/// <summary>
/// Manual is 0 and is therefore the default for an unassigned field.
/// </summary>
internal enum ScrollMode : int
{
    Manual = 0,
    Automatic = 1
}

/// <summary>
/// Seven kinds numbered 0 to 6, with None as the default; ICategorySeriesData.ChartType is also
/// typed with this enum.
/// </summary>
internal enum BorderStyleKind : int
{
    None = 0,
    Single = 1,
    Double = 2,
    Dotted = 3,
    Dashed = 4,
    Raised = 5,
    Sunken = 6
}

/// <summary>
/// Off is 0 and On is 1, so (int)state == 1 tests for On.
/// </summary>
internal enum ToggleState : int
{
    Off = 0,
    On = 1
}

/// <summary>
/// Default is 0, which matches default(ViewMode).
/// </summary>
internal enum ViewMode : int
{
    Default = 0,
    Alternate = 1
}

/// <summary>
/// Paint is 0 and is the default; Erase and Update follow as 1 and 2.
/// </summary>
internal enum PaintMode : int
{
    Paint = 0,
    Erase = 1,
    Update = 2
}

/// <summary>
/// Numbering starts at 1, so default(PageSizeKind) is 0, which is not a named member.
/// Enum.IsDefined returns false for it, and a switch over the enum falls to its default branch.
/// </summary>
internal enum PageSizeKind : int
{
    Small = 1,
    Medium = 2,
    Large = 3,
    Wide = 4,
    Tall = 5,
    Custom = 6
}

/// <summary>
/// Left is 0 and is the default; Justify is 3.
/// </summary>
internal enum AlignmentKind : int
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3
}

#region Delegate

/// <summary>
/// Handler shape for state changes that carry SeriesEventArgs. An event of this type with no
/// subscribers is null, so raise it with ?.Invoke.
/// </summary>
internal delegate void StateChangedHandler(object sender, SeriesEventArgs e);

/// <summary>
/// Handler shape for value changes that carry ValueAxisEventArgs, raised the same way as
/// StateChangedHandler.
/// </summary>
internal delegate void ValueChangedHandler(object sender, ValueAxisEventArgs e);

#endregion
