/*
 * Exposes static methods of two Java classes, up/Core and up/Adskit, to Unity C# code through raw
 * JNI calls. Every wrapper follows the same sequence: attach the calling thread to the Java VM,
 * open a disposable frame with `using`, look up the class by its slash-separated name, resolve the
 * static method by name and JNI type signature, then invoke it with a jvalue argument array.
 * Nothing is cached, so each call repeats the class and method lookups. The only C# state is
 * Core.DEBUG and the handler passed on in Initialize, which also creates a persistent GameObject
 * carrying a PrivateHandler component. The Adskit enums reach Java as their underlying integer
 * values.
 */
using UnityEngine;

namespace AndroidPlugin
{
    /// <summary>
    /// Groups the wrappers for the Java class named in CN; its members share no state except DEBUG
    /// and what Initialize sets up.
    /// </summary>
    public static class Core {
        /// <summary>
        /// JNI class names use slashes rather than dots, so this names class Core in package up.
        /// Every Core wrapper resolves its method against this constant, so moving or renaming the
        /// Java class means changing only this string.
        /// </summary>
        private const string CN = "up/Core";

        /// <summary>
        /// Stays false until Initialize copies the result of getDebug into it. It is a plain
        /// mutable field, so it does not follow later changes on the Java side unless someone
        /// assigns it again.
        /// </summary>
        public static bool DEBUG = false;
        /// <summary>
        /// The handler is stored on PrivateHandler before CreateEventHandler can add that
        /// component, so the static field is already set when the component comes into existence.
        /// Calling Initialize again replaces the stored handler but reuses the existing GameObject.
        /// </summary>
        public static void Initialize(EventHandler handler) {
            DEBUG = getDebug();
            PrivateHandler.handler = handler;
            CreateEventHandler();
        }
        /// <summary>
        /// Looks the object up by name first, so repeated calls yield one AndroidEventHandler
        /// object with one PrivateHandler. GameObject.Find only sees active objects, so an inactive
        /// object of that name would be missed and a second one created. Initialize ignores the
        /// returned object.
        /// </summary>
        private static GameObject CreateEventHandler() {
            GameObject gameObject = GameObject.Find("AndroidEventHandler");
            if (gameObject == null) {
                gameObject = new GameObject("AndroidEventHandler");
                gameObject.AddComponent<PrivateHandler>();
                // Keeps the object and its component alive across scene loads; without it the next
                // scene change would destroy them, and nothing would rebuild them until Initialize
                // ran again.
                GameObject.DontDestroyOnLoad(gameObject);
            }
            return gameObject;
        }
    
        /// <summary>
        /// Sets the pattern every wrapper below repeats. AttachCurrentThread lets the call run from
        /// a thread the Java VM does not yet know. The frame object is disposed when the method
        /// returns, after the result has been converted to a C# value. FindClass and
        /// GetStaticMethodID run again on every call.
        /// </summary>
        public static bool IsLexibox() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            // The signature "()Z" means no parameters and a Java boolean result, which is why
            // CallStaticBooleanMethod is used; the Call variant must match the return letter of
            // the signature.
            var method = AndroidJNI.GetStaticMethodID(pcls,"IsLexibox","()Z");
            // An empty jvalue array matches the empty parameter list in the signature.
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same shape as IsLexibox, resolving IsFunTab2 with "()Z" and returning whatever the Java
        /// method reports on each call.
        /// </summary>
        public static bool IsFunTab2() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"IsFunTab2","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same boolean pattern; the Java method name is passed as an exact, case-sensitive string.
        /// </summary>
        public static bool IsGoogleTV() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"IsGoogleTV","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same boolean pattern, resolving IsAmazon against the Core class.
        /// </summary>
        public static bool IsAmazon() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"IsAmazon","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same boolean pattern; the answer is fetched from Java every time, with no C# copy.
        /// </summary>
        public static bool HasFacebookApp() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"HasFacebookApp","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Passes one float through the jvalue f field and reads a float back, matching "(F)F". The
        /// Java method is named getDPI, not dpi, so searching Java code for the C# name will not
        /// find it.
        /// </summary>
        public static float dpi(float value) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getDPI","(F)F");
            return AndroidJNI.CallStaticFloatMethod(pcls, method, new jvalue[] {
                    new jvalue(){f = value}
            });
        }
    
        /// <summary>
        /// The "()V" signature returns nothing, so this returns once the Java static method
        /// returns, and nothing here reports whether the change took effect.
        /// </summary>
        public static void SetFullScreenAsync() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setFullScreenAsync","()V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Void, argument-free call following the same pattern as SetFullScreenAsync.
        /// </summary>
        public static void showGooglePlayGamePage() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showGooglePlayGamePage","()V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Obsolete only raises a compiler warning at call sites; the method still performs the JNI
        /// call. NewStringUTF creates a new Java string from url on every call.
        /// </summary>
        [System.Obsolete("Use native code instead")]
        public static void showBrowser(string url) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showBrowser","(Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(url)}
            });
        }
    
        /// <summary>
        /// The three strings go in the same order as the three String parameters in the signature.
        /// All share one type, so swapping entries in the jvalue array would silently swap them on
        /// the Java side.
        /// </summary>
        public static void email(string mailto, string subject, string body) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"email","(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(mailto)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(subject)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(body)}
            });
        }
    
        /// <summary>
        /// Four strings are passed positionally to match the four String parameters. Order is the
        /// only thing tying each C# argument to its Java parameter, so the array order must follow
        /// the method's parameter order.
        /// </summary>
        public static void share(string msg, string subject, string title, string facebookUrl) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"share","(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(msg)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(subject)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(title)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(facebookUrl)}
            });
        }
    
        /// <summary>
        /// Sends text as a Java string and returns the Java String result converted back to C# by
        /// CallStaticStringMethod. dkryp below uses the same signature with a different Java method
        /// name.
        /// </summary>
        [System.Obsolete("Use native code instead")]
        public static string kryp(string text) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"kryp","(Ljava/lang/String;)Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(text)}
            });
        }
    
        [System.Obsolete("Use native code instead")]
        public static string dkryp(string text) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"dkryp","(Ljava/lang/String;)Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(text)}
            });
        }
    
        /// <summary>
        /// The C# name begins with an upper-case S, but the Java method looked up is showToast.
        /// GetStaticMethodID is case-sensitive, so this string must match the Java declaration
        /// exactly.
        /// </summary>
        public static void ShowToast(string text) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showToast","(Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(text)}
            });
        }
    
        /// <summary>
        /// Object types in JNI signatures are written as L, the slash-separated class name and a
        /// semicolon, so this signature means no parameters and a java.lang.String result.
        /// </summary>
        public static string getGLExtensions() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getGLExtensions","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// "()I" selects CallStaticIntMethod, and the Java int is returned unchanged with no
        /// interpretation on the C# side.
        /// </summary>
        public static int getLibBuildDate() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getLibBuildDate","()I");
            return AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Boolean query with the same shape as getDebug, but its result is not stored anywhere in
        /// C#.
        /// </summary>
        public static bool getVerbose() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getVerbose","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// String query; each call reads the value from Java again rather than reusing an earlier
        /// result.
        /// </summary>
        public static string getCountry() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getCountry","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same no-argument string pattern as getCountry, resolving getLanguage.
        /// </summary>
        public static string getLanguage() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getLanguage","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Same no-argument string pattern, resolving getLocale.
        /// </summary>
        public static string getLocale() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getLocale","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Initialize reads this once to fill DEBUG. Calling it directly queries Java again but
        /// does not update DEBUG.
        /// </summary>
        public static bool getDebug() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getDebug","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// Boolean query; like getVerbose, nothing in C# keeps its result.
        /// </summary>
        public static bool getThrowError() {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getThrowError","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }
    
        /// <summary>
        /// A property, but every read still performs the full JNI sequence, so reading it in a loop
        /// repeats the class and method lookup each time.
        /// </summary>
        public static string LibVersion {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getLibVersion","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }}

        /// <summary>
        /// Forwards to LibVersion, so both names reach the same Java getLibVersion method. Each
        /// property below has a forwarder of the same kind.
        /// </summary>
        [System.Obsolete("Use \"LibVersion\" instead")]
        public static string getLibVersion() { return LibVersion; }
    
        /// <summary>
        /// The property resolves the Java method getPackageName; the obsolete getPackageName below
        /// forwards to this property, not to Java directly.
        /// </summary>
        public static string PackageName {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getPackageName","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"PackageName\" instead")]
        public static string getPackageName() { return PackageName; }

        /// <summary>
        /// Unlike dpi, which sends a value in, this reads a float with no argument through "()F".
        /// </summary>
        public static float ScreenDensity {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getScreenDensity","()F");
            return AndroidJNI.CallStaticFloatMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"ScreenDensity\" instead")]
        public static float getScreenDensity() { return ScreenDensity; }

        /// <summary>
        /// Returns the Java int from getAndroidSDKVersion, re-queried on every read.
        /// </summary>
        public static int AndroidSDKVersion {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getAndroidSDKVersion","()I");
            return AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"AndroidSDKVersion\" instead")]
        public static int getAndroidSDKVersion() { return AndroidSDKVersion; }

        /// <summary>
        /// String property backed by getAppVersionName on the Java side, with no C# caching.
        /// </summary>
        public static string AppVersionName {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getAppVersionName","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"AppVersionName\" instead")]
        public static string getAppVersionName() { return AppVersionName; }

        /// <summary>
        /// Int property backed by getAppVersionCode; it is a separate Java call from
        /// AppVersionName.
        /// </summary>
        public static int AppVersionCode {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getAppVersionCode","()I");
            return AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"AppVersionCode\" instead")]
        public static int getAppVersionCode() { return AppVersionCode; }

        /// <summary>
        /// The property name differs from the Java method it resolves, getUniqueID. The getUniqueID
        /// method below is the older C# name for the same call.
        /// </summary>
        public static string deviceUniqueIdentifier {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getUniqueID","()Ljava/lang/String;");
            return AndroidJNI.CallStaticStringMethod(pcls, method, new jvalue[] {
    
            });
        }}

        [System.Obsolete("Use \"deviceUniqueIdentifier\" instead")]
        public static string getUniqueID() { return deviceUniqueIdentifier; }

        /// <summary>
        /// Unlike the other properties, it resolves a Java method without a get prefix, UseNearby,
        /// and has no obsolete forwarder.
        /// </summary>
        public static bool UseNearby {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Core.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"UseNearby","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });}
        }
    }

    /// <summary>
    /// Wraps the Java class named in CN for banner views, interstitials and videos. Most calls
    /// after the add methods take an int index that is passed to Java unchanged.
    /// </summary>
    public static class Adskit
    {
        /// <summary>
        /// Slash-separated JNI name of the Java Adskit class in package up; every method in this
        /// class resolves against it.
        /// </summary>
        private const string CN = "up/Adskit";
        /// <summary>
        /// Sent to Java as its underlying int, so the values are positional: NONE is 0, DEBUG 1,
        /// ADMOBMEDIATION 2 and MOPUB 3. Inserting or reordering members changes the numbers Java
        /// receives.
        /// </summary>
        public enum AdProvider
        {
            NONE,
            DEBUG,
            ADMOBMEDIATION,
            MOPUB
        }
        /// <summary>
        /// Numbering starts at 1, from BANNER at 1 through SMARTBANNER at 5, so no member has the
        /// value 0. A default(AdType) is still 0 and would reach Java as a value no member names.
        /// </summary>
        public enum AdType
        {
            BANNER = 1,
            SQUARE,
            LEADERBOARD,
            LARGEBANNER,
            SMARTBANNER
        }
        /// <summary>
        /// Members are distinct powers of two, so positions combine with bitwise OR. For example,
        /// BOTTOM | CENTER_HORIZONTAL is 8 | 32 = 40, and casting that to int sends 40. Without
        /// [Flags], ToString prints such a combination as "40".
        /// </summary>
        public enum AdPos {
            LEFT = 1,
            TOP = 2,
            RIGHT = 4,
            BOTTOM = 8,
            CENTER_VERTICAL = 16,
            CENTER_HORIZONTAL = 32,
            CENTER = 64
        }
        /// <summary>
        /// Passes index as the single Java int argument and returns the int result unchanged.
        /// getAdHeight below is identical apart from the Java method name.
        /// </summary>
        public static int getAdWidth(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getAdWidth","(I)I");
            return AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index}
            });
        }

        public static int getAdHeight(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getAdHeight","(I)I");
            return AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index}
            });
        }

        /// <summary>
        /// This overload and the next share the Java name addAdView and differ only in signature:
        /// three ints here for provider, type and alignment, four ints in the next. JNI picks the
        /// Java overload by the exact signature string, so the jvalue array must match it in count
        /// and order.
        /// </summary>
        public static void addAdView(string pID, Adskit.AdProvider pProvider, Adskit.AdType pType, Adskit.AdPos pAlign) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"addAdView","(Ljava/lang/String;III)V");
            // The enum casts send the underlying numbers, for example AdType.SQUARE as 2 and
            // AdPos.TOP | AdPos.CENTER_HORIZONTAL as 34.
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(pID)},
                    new jvalue(){i = (int)pProvider},
                    new jvalue(){i = (int)pType},
                    new jvalue(){i = (int)pAlign}
            });
        }

        /// <summary>
        /// Sends pX and pY as raw ints where the other overload sends an AdPos value. The C# side
        /// performs no conversion or range check.
        /// </summary>
        public static void addAdView(string pID, Adskit.AdProvider pProvider, Adskit.AdType pType, int pX, int pY) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"addAdView","(Ljava/lang/String;IIII)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(pID)},
                    new jvalue(){i = (int)pProvider},
                    new jvalue(){i = (int)pType},
                    new jvalue(){i = pX},
                    new jvalue(){i = pY}
            });
        }

        /// <summary>
        /// The array is flattened into one comma-separated string to fit the single String
        /// parameter. For example, {"sports", "cars"} becomes "sports,cars", an empty array becomes
        /// "", a null element becomes an empty field ({"a", null} gives "a,"), and a null array
        /// makes string.Join throw ArgumentNullException before the Java method is invoked.
        /// </summary>
        public static void setKeywords(int index, string[] keywords) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setKeywords","(ILjava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index},
                    new jvalue(){l = AndroidJNI.NewStringUTF(string.Join(",", keywords))}
            });
        }

        /// <summary>
        /// Joins the keywords exactly as setKeywords does, but sends them to a different Java
        /// method, setInterstitialKeywords.
        /// </summary>
        public static void setInterstitialKeywords(int index, string[] keywords) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setInterstitialKeywords","(ILjava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index},
                    new jvalue(){l = AndroidJNI.NewStringUTF(string.Join(",", keywords))}
            });
        }

        /// <summary>
        /// Passes only the index; hideAds below has the same shape with a different Java method.
        /// </summary>
        public static void showAds(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showAds","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i=index}
            });
        }

        /// <summary>
        /// Mirror of showAds, resolving hideAds with "(I)V".
        /// </summary>
        public static void hideAds(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"hideAds","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i=index}
            });
        }

        /// <summary>
        /// Takes an AdPos, so combined flags such as TOP | CENTER_HORIZONTAL (2 | 32 = 34) can be
        /// sent. Only the second addAdView overload accepts coordinates.
        /// </summary>
        public static void moveAds(int index, Adskit.AdPos align) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"moveAds","(II)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i=index},
                    new jvalue(){i=(int)align}
            });
        }

        /// <summary>
        /// Index-only void call with the same shape as showAds.
        /// </summary>
        public static void requeryAds(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"requeryAds","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i=index}
            });
        }

        /// <summary>
        /// Takes only a unit id string. Unlike addAdView, it sends no provider, type or position.
        /// </summary>
        public static void addInterstitialAd(string adUnitId) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"addInterstitialAd","(Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(adUnitId)}
            });
        }

        /// <summary>
        /// Index-only call; showInterstitialAd below uses the identical "(I)V" signature.
        /// </summary>
        public static void preloadInterstitialAd(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"preloadInterstitialAd","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index}
            });
        }

        /// <summary>
        /// Same index-only pattern as preloadInterstitialAd, resolving showInterstitialAd.
        /// </summary>
        public static void showInterstitialAd(int index) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showInterstitialAd","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = index}
            });
        }

        /// <summary>
        /// The getter and setter resolve two different Java methods, getUseHeader and setUseHeader.
        /// No value is stored in C#, so a read returns what Java reports, not necessarily the last
        /// value assigned here.
        /// </summary>
        public static bool UseHeader {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getUseHeader","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }set {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setUseHeader","(Z)V");
            // The jvalue z field carries the bool, matching the Z parameter in "(Z)V".
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                new jvalue(){z = value}
            });
        }}
    
        /// <summary>
        /// Same get and set pairing as UseHeader, backed by getUseExpand and setUseExpand on the
        /// Java side.
        /// </summary>
        public static bool UseExpand {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getUseExpand","()Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
    
            });
        }set {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setUseExpand","(Z)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                new jvalue(){z = value}
            });
        }}

        /// <summary>
        /// Java has no unsigned int, so the value travels as a signed 32-bit int and is cast both
        /// ways. In the default unchecked context the bit pattern is kept: 0xFF00FF00 (4278255360)
        /// is sent as -16711936 and read back as 4278255360.
        /// </summary>
        public static uint ExpandColor {get{
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"getExpandColor","()I");
            return (uint) AndroidJNI.CallStaticIntMethod(pcls, method, new jvalue[] {
    
            });
        }set {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setExpandColor","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                new jvalue(){i = (int) value}
            });
        }}

        /// <summary>
        /// Sent as its int value, from NONE at 0 through the last member at 4. Its numbering is
        /// separate from AdProvider, so the same integer can name a different member in each enum;
        /// 3, for example, is MOPUB in AdProvider.
        /// </summary>
        public enum AdVideoProvider
        {
            NONE,
            DEBUG,
            ADMOBMEDIATION,
            UNITYADS,
            FACEBOOK
        }

        /// <summary>
        /// Sends the two strings in parameter order and takes no provider value, unlike addVideo.
        /// </summary>
        public static void setupVideo(string pAdColonyAppID, string pAdColonyZoneID) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"setupVideo","(Ljava/lang/String;Ljava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){l = AndroidJNI.NewStringUTF(pAdColonyAppID)},
                    new jvalue(){l = AndroidJNI.NewStringUTF(pAdColonyZoneID)}
            });
        }

        /// <summary>
        /// The provider int comes first and the unit id second, matching "(ILjava/lang/String;)V".
        /// Swapping them in the jvalue array would no longer match the resolved signature.
        /// </summary>
        public static void addVideo(Adskit.AdVideoProvider pType, string pAdUnitID) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"addVideo","(ILjava/lang/String;)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = (int)pType},
                    new jvalue(){l = AndroidJNI.NewStringUTF(pAdUnitID)}
            });
        }

        /// <summary>
        /// Index-only void call; showVideo below has the same form.
        /// </summary>
        public static void preloadVideo(int pIndex) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"preloadVideo","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = pIndex}
            });
        }

        /// <summary>
        /// Passes pIndex unchanged. Nothing on the C# side checks it against isVideoLoaded first.
        /// </summary>
        public static void showVideo(int pIndex) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"showVideo","(I)V");
            AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
                    new jvalue(){i = pIndex}
            });
        }

        /// <summary>
        /// Returns the Java boolean for pIndex. Because nothing is cached, polling it every frame
        /// performs the full JNI sequence each time.
        /// </summary>
        public static bool isVideoLoaded(int pIndex) {
            AndroidJNI.AttachCurrentThread();
            using var frame = AndroidJNIUtils.PushLocalFrame();
            var pcls = AndroidJNI.FindClass(Adskit.CN);
            var method = AndroidJNI.GetStaticMethodID(pcls,"isVideoLoaded","(I)Z");
            return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {
                new jvalue(){i = pIndex}
            });
        }
    }
}
