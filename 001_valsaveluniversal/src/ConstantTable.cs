/// <summary>
/// Holds a fixed set of shared byte arrays and two strings, all built once when the type
/// initializes and then read directly by other code in the assembly, since the class has no
/// methods. Most byte arrays are produced by passing a numeric key to StringTable3.Get and the
/// returned string to HexCodec.Decode. The remaining byte arrays are two-byte literals written
/// inline. Static field initializers run in declaration order, so lookups and literals are built in
/// exactly the sequence they appear. An exception from any initializer stops type initialization,
/// and every later access to any field then throws TypeInitializationException.
/// </summary>
internal sealed class ConstantTable
{
	/// <summary>
	/// Reading any field of this class triggers the type initializer, which touches StringTable3
	/// and HexCodec first, so those types initialize before this one finishes. With no explicit
	/// static constructor the runtime may also run the initializers earlier than the first access,
	/// so no code should rely on the exact moment these lookups happen.
	/// </summary>
	internal static readonly byte[] Blob461787839 = HexCodec.Decode(StringTable3.Get(461787839));

	/// <summary>
	/// In every field shown here, the numeric suffix of the field name equals the key passed to
	/// StringTable3.Get. When adding or editing a field, keep the two in step so a reader can find
	/// the key from the name alone.
	/// </summary>
	internal static readonly byte[] Blob461787844 = HexCodec.Decode(StringTable3.Get(461787844));

	/// <summary>
	/// Each initializer nests two calls. Get runs first and returns a string, and Decode then turns
	/// that string into a new array. The array's length depends only on the string stored under the
	/// key, not on anything in this class.
	/// </summary>
	internal static readonly byte[] Blob461787857 = HexCodec.Decode(StringTable3.Get(461787857));

	internal static readonly byte[] Blob461787870 = HexCodec.Decode(StringTable3.Get(461787870));

	internal static readonly byte[] Blob461787883 = HexCodec.Decode(StringTable3.Get(461787883));

	internal static readonly byte[] Blob461787888 = HexCodec.Decode(StringTable3.Get(461787888));

	internal static readonly byte[] Blob461787901 = HexCodec.Decode(StringTable3.Get(461787901));

	/// <summary>
	/// Keys are not declared in ascending order. For example, 461787658 follows 461787901. Each
	/// lookup stands alone, so reordering fields changes only when each lookup runs, not which
	/// value a field receives.
	/// </summary>
	internal static readonly byte[] Blob461787658 = HexCodec.Decode(StringTable3.Get(461787658));

	/// <summary>
	/// The key 461820452 sits far from its neighbours, but the lookup pattern is the same. No
	/// field's initializer reads another field, so a distant or unusual key affects nothing beyond
	/// this one array.
	/// </summary>
	internal static readonly byte[] Blob461820452 = HexCodec.Decode(StringTable3.Get(461820452));

	internal static readonly byte[] Blob461787671 = HexCodec.Decode(StringTable3.Get(461787671));

	internal static readonly byte[] Blob461787676 = HexCodec.Decode(StringTable3.Get(461787676));

	internal static readonly byte[] Blob461787689 = HexCodec.Decode(StringTable3.Get(461787689));

	internal static readonly byte[] Blob461787702 = HexCodec.Decode(StringTable3.Get(461787702));

	internal static readonly byte[] Blob461787715 = HexCodec.Decode(StringTable3.Get(461787715));

	internal static readonly byte[] Blob461787720 = HexCodec.Decode(StringTable3.Get(461787720));

	internal static readonly byte[] Blob461787733 = HexCodec.Decode(StringTable3.Get(461787733));

	internal static readonly byte[] Blob461787746 = HexCodec.Decode(StringTable3.Get(461787746));

	internal static readonly byte[] Blob461787759 = HexCodec.Decode(StringTable3.Get(461787759));

	internal static readonly byte[] Blob461787764 = HexCodec.Decode(StringTable3.Get(461787764));

	/// <summary>
	/// Marking a field readonly fixes only which array it refers to. The elements stay writable,
	/// and every reader gets the same array object. A caller that needs to change bytes should copy
	/// first, for example with Clone, or the change becomes visible to every other reader.
	/// </summary>
	internal static readonly byte[] Blob461786497 = HexCodec.Decode(StringTable3.Get(461786497));

	internal static readonly byte[] Blob461786510 = HexCodec.Decode(StringTable3.Get(461786510));

	internal static readonly byte[] Blob461786523 = HexCodec.Decode(StringTable3.Get(461786523));

	internal static readonly byte[] Blob461786528 = HexCodec.Decode(StringTable3.Get(461786528));

	internal static readonly byte[] Blob461786541 = HexCodec.Decode(StringTable3.Get(461786541));

	internal static readonly byte[] Blob461786554 = HexCodec.Decode(StringTable3.Get(461786554));

	internal static readonly byte[] Blob461786567 = HexCodec.Decode(StringTable3.Get(461786567));

	/// <summary>
	/// Key 461827547 is another distant key. It is decoded in the same way and at the same point in
	/// declaration order, between 461786567 and 461786572.
	/// </summary>
	internal static readonly byte[] Blob461827547 = HexCodec.Decode(StringTable3.Get(461827547));

	internal static readonly byte[] Blob461786572 = HexCodec.Decode(StringTable3.Get(461786572));

	internal static readonly byte[] Blob461786585 = HexCodec.Decode(StringTable3.Get(461786585));

	internal static readonly byte[] Blob461786598 = HexCodec.Decode(StringTable3.Get(461786598));

	internal static readonly byte[] Blob461786611 = HexCodec.Decode(StringTable3.Get(461786611));

	internal static readonly byte[] Blob461786616 = HexCodec.Decode(StringTable3.Get(461786616));

	internal static readonly byte[] Blob461786373 = HexCodec.Decode(StringTable3.Get(461786373));

	internal static readonly byte[] Blob461786386 = HexCodec.Decode(StringTable3.Get(461786386));

	internal static readonly byte[] Blob461786399 = HexCodec.Decode(StringTable3.Get(461786399));

	internal static readonly byte[] Blob461786404 = HexCodec.Decode(StringTable3.Get(461786404));

	internal static readonly byte[] Blob461786417 = HexCodec.Decode(StringTable3.Get(461786417));

	internal static readonly byte[] Blob461786430 = HexCodec.Decode(StringTable3.Get(461786430));

	internal static readonly byte[] Blob461786443 = HexCodec.Decode(StringTable3.Get(461786443));

	internal static readonly byte[] Blob461786448 = HexCodec.Decode(StringTable3.Get(461786448));

	internal static readonly byte[] Blob461786461 = HexCodec.Decode(StringTable3.Get(461786461));

	internal static readonly byte[] Blob461786474 = HexCodec.Decode(StringTable3.Get(461786474));

	internal static readonly byte[] Blob461786487 = HexCodec.Decode(StringTable3.Get(461786487));

	internal static readonly byte[] Blob461786492 = HexCodec.Decode(StringTable3.Get(461786492));

	/// <summary>
	/// The runtime runs a type's static initialization once, with locking, so threads that race to
	/// first access all see every field fully assigned. No extra synchronization is needed to read
	/// these arrays.
	/// </summary>
	internal static readonly byte[] Blob461786249 = HexCodec.Decode(StringTable3.Get(461786249));

	internal static readonly byte[] Blob461786262 = HexCodec.Decode(StringTable3.Get(461786262));

	internal static readonly byte[] Blob461786275 = HexCodec.Decode(StringTable3.Get(461786275));

	internal static readonly byte[] Blob461786280 = HexCodec.Decode(StringTable3.Get(461786280));

	internal static readonly byte[] Blob461786293 = HexCodec.Decode(StringTable3.Get(461786293));

	internal static readonly byte[] Blob461786306 = HexCodec.Decode(StringTable3.Get(461786306));

	internal static readonly byte[] Blob461786319 = HexCodec.Decode(StringTable3.Get(461786319));

	internal static readonly byte[] Blob461786324 = HexCodec.Decode(StringTable3.Get(461786324));

	internal static readonly byte[] Blob461786337 = HexCodec.Decode(StringTable3.Get(461786337));

	internal static readonly byte[] Blob461786350 = HexCodec.Decode(StringTable3.Get(461786350));

	internal static readonly byte[] Blob461786363 = HexCodec.Decode(StringTable3.Get(461786363));

	/// <summary>
	/// Outside the initializer, a static readonly field can be reassigned only inside a static
	/// constructor of this class. Code elsewhere cannot point these names at a different array, so
	/// any change has to be made here.
	/// </summary>
	internal static readonly byte[] Blob461786112 = HexCodec.Decode(StringTable3.Get(461786112));

	internal static readonly byte[] Blob461786125 = HexCodec.Decode(StringTable3.Get(461786125));

	internal static readonly byte[] Blob461786138 = HexCodec.Decode(StringTable3.Get(461786138));

	internal static readonly byte[] Blob461786151 = HexCodec.Decode(StringTable3.Get(461786151));

	internal static readonly byte[] Blob461786156 = HexCodec.Decode(StringTable3.Get(461786156));

	internal static readonly byte[] Blob461786169 = HexCodec.Decode(StringTable3.Get(461786169));

	internal static readonly byte[] Blob461786182 = HexCodec.Decode(StringTable3.Get(461786182));

	internal static readonly byte[] Blob461786195 = HexCodec.Decode(StringTable3.Get(461786195));

	internal static readonly byte[] Blob461786200 = HexCodec.Decode(StringTable3.Get(461786200));

	internal static readonly byte[] Blob461786213 = HexCodec.Decode(StringTable3.Get(461786213));

	internal static readonly byte[] Blob461786226 = HexCodec.Decode(StringTable3.Get(461786226));

	internal static readonly byte[] Blob461786239 = HexCodec.Decode(StringTable3.Get(461786239));

	/// <summary>
	/// All arrays built here stay reachable through static fields for the life of the application
	/// domain. The decoding cost is paid once, and the memory is never released while the program
	/// runs.
	/// </summary>
	internal static readonly byte[] Blob461787012 = HexCodec.Decode(StringTable3.Get(461787012));

	internal static readonly byte[] Blob461787025 = HexCodec.Decode(StringTable3.Get(461787025));

	internal static readonly byte[] Blob461787038 = HexCodec.Decode(StringTable3.Get(461787038));

	internal static readonly byte[] Blob461787051 = HexCodec.Decode(StringTable3.Get(461787051));

	internal static readonly byte[] Blob461787056 = HexCodec.Decode(StringTable3.Get(461787056));

	internal static readonly byte[] Blob461787069 = HexCodec.Decode(StringTable3.Get(461787069));

	internal static readonly byte[] Blob461787082 = HexCodec.Decode(StringTable3.Get(461787082));

	internal static readonly byte[] Blob461787095 = HexCodec.Decode(StringTable3.Get(461787095));

	internal static readonly byte[] Blob461787100 = HexCodec.Decode(StringTable3.Get(461787100));

	internal static readonly byte[] Blob461787113 = HexCodec.Decode(StringTable3.Get(461787113));

	internal static readonly byte[] Blob461787126 = HexCodec.Decode(StringTable3.Get(461787126));

	/// <summary>
	/// Because the fields are internal, any type in the same assembly can read them by name.
	/// Renaming or removing a field breaks those references at compile time, not at run time.
	/// </summary>
	internal static readonly byte[] Blob461786883 = HexCodec.Decode(StringTable3.Get(461786883));

	internal static readonly byte[] Blob461786888 = HexCodec.Decode(StringTable3.Get(461786888));

	internal static readonly byte[] Blob461786901 = HexCodec.Decode(StringTable3.Get(461786901));

	internal static readonly byte[] Blob461786914 = HexCodec.Decode(StringTable3.Get(461786914));

	internal static readonly byte[] Blob461786927 = HexCodec.Decode(StringTable3.Get(461786927));

	internal static readonly byte[] Blob461786932 = HexCodec.Decode(StringTable3.Get(461786932));

	internal static readonly byte[] Blob461786945 = HexCodec.Decode(StringTable3.Get(461786945));

	internal static readonly byte[] Blob461786958 = HexCodec.Decode(StringTable3.Get(461786958));

	internal static readonly byte[] Blob461786971 = HexCodec.Decode(StringTable3.Get(461786971));

	internal static readonly byte[] Blob461786976 = HexCodec.Decode(StringTable3.Get(461786976));

	internal static readonly byte[] Blob461786989 = HexCodec.Decode(StringTable3.Get(461786989));

	internal static readonly byte[] Blob461787002 = HexCodec.Decode(StringTable3.Get(461787002));

	/// <summary>
	/// If Get or Decode throws for this key, the initializers that come later are never reached.
	/// The whole class then becomes unusable, not just this field.
	/// </summary>
	internal static readonly byte[] Blob461786759 = HexCodec.Decode(StringTable3.Get(461786759));

	internal static readonly byte[] Blob461786764 = HexCodec.Decode(StringTable3.Get(461786764));

	internal static readonly byte[] Blob461786777 = HexCodec.Decode(StringTable3.Get(461786777));

	internal static readonly byte[] Blob461786790 = HexCodec.Decode(StringTable3.Get(461786790));

	internal static readonly byte[] Blob461786803 = HexCodec.Decode(StringTable3.Get(461786803));

	internal static readonly byte[] Blob461786808 = HexCodec.Decode(StringTable3.Get(461786808));

	internal static readonly byte[] Blob461786821 = HexCodec.Decode(StringTable3.Get(461786821));

	internal static readonly byte[] Blob461786834 = HexCodec.Decode(StringTable3.Get(461786834));

	internal static readonly byte[] Blob461786847 = HexCodec.Decode(StringTable3.Get(461786847));

	internal static readonly byte[] Blob461786852 = HexCodec.Decode(StringTable3.Get(461786852));

	internal static readonly byte[] Blob461786865 = HexCodec.Decode(StringTable3.Get(461786865));

	internal static readonly byte[] Blob461786878 = HexCodec.Decode(StringTable3.Get(461786878));

	/// <summary>
	/// Inserting a new field between existing ones changes only where its lookup falls in the
	/// sequence. Existing fields keep their values because no initializer depends on the order it
	/// runs in.
	/// </summary>
	internal static readonly byte[] Blob461786635 = HexCodec.Decode(StringTable3.Get(461786635));

	internal static readonly byte[] Blob461786640 = HexCodec.Decode(StringTable3.Get(461786640));

	internal static readonly byte[] Blob461786653 = HexCodec.Decode(StringTable3.Get(461786653));

	internal static readonly byte[] Blob461786666 = HexCodec.Decode(StringTable3.Get(461786666));

	internal static readonly byte[] Blob461786679 = HexCodec.Decode(StringTable3.Get(461786679));

	internal static readonly byte[] Blob461786684 = HexCodec.Decode(StringTable3.Get(461786684));

	internal static readonly byte[] Blob461786697 = HexCodec.Decode(StringTable3.Get(461786697));

	internal static readonly byte[] Blob461786710 = HexCodec.Decode(StringTable3.Get(461786710));

	internal static readonly byte[] Blob461786723 = HexCodec.Decode(StringTable3.Get(461786723));

	internal static readonly byte[] Blob461786728 = HexCodec.Decode(StringTable3.Get(461786728));

	internal static readonly byte[] Blob461786741 = HexCodec.Decode(StringTable3.Get(461786741));

	/// <summary>
	/// The declared type is byte[], so Decode must return a byte array. A change to Decode's return
	/// type would stop every one of these initializers from compiling.
	/// </summary>
	internal static readonly byte[] Blob461785474 = HexCodec.Decode(StringTable3.Get(461785474));

	internal static readonly byte[] Blob461785487 = HexCodec.Decode(StringTable3.Get(461785487));

	internal static readonly byte[] Blob461785492 = HexCodec.Decode(StringTable3.Get(461785492));

	internal static readonly byte[] Blob461785505 = HexCodec.Decode(StringTable3.Get(461785505));

	internal static readonly byte[] Blob461785518 = HexCodec.Decode(StringTable3.Get(461785518));

	internal static readonly byte[] Blob461785531 = HexCodec.Decode(StringTable3.Get(461785531));

	internal static readonly byte[] Blob461785536 = HexCodec.Decode(StringTable3.Get(461785536));

	internal static readonly byte[] Blob461785549 = HexCodec.Decode(StringTable3.Get(461785549));

	internal static readonly byte[] Blob461785562 = HexCodec.Decode(StringTable3.Get(461785562));

	internal static readonly byte[] Blob461785575 = HexCodec.Decode(StringTable3.Get(461785575));

	internal static readonly byte[] Blob461785580 = HexCodec.Decode(StringTable3.Get(461785580));

	internal static readonly byte[] Blob461785593 = HexCodec.Decode(StringTable3.Get(461785593));

	/// <summary>
	/// Declaration order here follows neither ascending nor descending key values. For instance,
	/// 461785350 comes after 461785593, so no step may assume the keys are sorted.
	/// </summary>
	internal static readonly byte[] Blob461785350 = HexCodec.Decode(StringTable3.Get(461785350));

	internal static readonly byte[] Blob461785363 = HexCodec.Decode(StringTable3.Get(461785363));

	internal static readonly byte[] Blob461785368 = HexCodec.Decode(StringTable3.Get(461785368));

	internal static readonly byte[] Blob461785381 = HexCodec.Decode(StringTable3.Get(461785381));

	internal static readonly byte[] Blob461785394 = HexCodec.Decode(StringTable3.Get(461785394));

	internal static readonly byte[] Blob461785407 = HexCodec.Decode(StringTable3.Get(461785407));

	internal static readonly byte[] Blob461785412 = HexCodec.Decode(StringTable3.Get(461785412));

	internal static readonly byte[] Blob461785425 = HexCodec.Decode(StringTable3.Get(461785425));

	internal static readonly byte[] Blob461785438 = HexCodec.Decode(StringTable3.Get(461785438));

	internal static readonly byte[] Blob461785451 = HexCodec.Decode(StringTable3.Get(461785451));

	internal static readonly byte[] Blob461785456 = HexCodec.Decode(StringTable3.Get(461785456));

	internal static readonly byte[] Blob461785469 = HexCodec.Decode(StringTable3.Get(461785469));

	/// <summary>
	/// Each lookup produces its own array, even if two keys were to map to identical strings.
	/// Changing one array's contents does not affect any other field.
	/// </summary>
	internal static readonly byte[] Blob461785226 = HexCodec.Decode(StringTable3.Get(461785226));

	internal static readonly byte[] Blob461785239 = HexCodec.Decode(StringTable3.Get(461785239));

	internal static readonly byte[] Blob461785244 = HexCodec.Decode(StringTable3.Get(461785244));

	internal static readonly byte[] Blob461785257 = HexCodec.Decode(StringTable3.Get(461785257));

	internal static readonly byte[] Blob461785270 = HexCodec.Decode(StringTable3.Get(461785270));

	internal static readonly byte[] Blob461785283 = HexCodec.Decode(StringTable3.Get(461785283));

	internal static readonly byte[] Blob461785288 = HexCodec.Decode(StringTable3.Get(461785288));

	internal static readonly byte[] Blob461785301 = HexCodec.Decode(StringTable3.Get(461785301));

	internal static readonly byte[] Blob461785314 = HexCodec.Decode(StringTable3.Get(461785314));

	internal static readonly byte[] Blob461785327 = HexCodec.Decode(StringTable3.Get(461785327));

	internal static readonly byte[] Blob461785332 = HexCodec.Decode(StringTable3.Get(461785332));

	/// <summary>
	/// Nothing in this class checks whether a decoded array is empty or has a particular length.
	/// Callers that index into these arrays must check the length themselves.
	/// </summary>
	internal static readonly byte[] Blob461785089 = HexCodec.Decode(StringTable3.Get(461785089));

	internal static readonly byte[] Blob461785102 = HexCodec.Decode(StringTable3.Get(461785102));

	internal static readonly byte[] Blob461785115 = HexCodec.Decode(StringTable3.Get(461785115));

	internal static readonly byte[] Blob461785120 = HexCodec.Decode(StringTable3.Get(461785120));

	internal static readonly byte[] Blob461785133 = HexCodec.Decode(StringTable3.Get(461785133));

	internal static readonly byte[] Blob461785146 = HexCodec.Decode(StringTable3.Get(461785146));

	internal static readonly byte[] Blob461785159 = HexCodec.Decode(StringTable3.Get(461785159));

	internal static readonly byte[] Blob461785164 = HexCodec.Decode(StringTable3.Get(461785164));

	internal static readonly byte[] Blob461785177 = HexCodec.Decode(StringTable3.Get(461785177));

	internal static readonly byte[] Blob461785190 = HexCodec.Decode(StringTable3.Get(461785190));

	internal static readonly byte[] Blob461785203 = HexCodec.Decode(StringTable3.Get(461785203));

	internal static readonly byte[] Blob461785208 = HexCodec.Decode(StringTable3.Get(461785208));

	/// <summary>
	/// This run of lookups behaves exactly like the earlier ones. Only the key differs, and each
	/// result is assigned once at type initialization.
	/// </summary>
	internal static readonly byte[] Blob461785989 = HexCodec.Decode(StringTable3.Get(461785989));

	internal static readonly byte[] Blob461786002 = HexCodec.Decode(StringTable3.Get(461786002));

	internal static readonly byte[] Blob461786015 = HexCodec.Decode(StringTable3.Get(461786015));

	internal static readonly byte[] Blob461786020 = HexCodec.Decode(StringTable3.Get(461786020));

	internal static readonly byte[] Blob461786033 = HexCodec.Decode(StringTable3.Get(461786033));

	internal static readonly byte[] Blob461786046 = HexCodec.Decode(StringTable3.Get(461786046));

	internal static readonly byte[] Blob461786059 = HexCodec.Decode(StringTable3.Get(461786059));

	internal static readonly byte[] Blob461786064 = HexCodec.Decode(StringTable3.Get(461786064));

	internal static readonly byte[] Blob461786077 = HexCodec.Decode(StringTable3.Get(461786077));

	internal static readonly byte[] Blob461786090 = HexCodec.Decode(StringTable3.Get(461786090));

	internal static readonly byte[] Blob461786103 = HexCodec.Decode(StringTable3.Get(461786103));

	internal static readonly byte[] Blob461786108 = HexCodec.Decode(StringTable3.Get(461786108));

	/// <summary>
	/// A debugger or reflection shows these values only after type initialization has completed.
	/// Inspecting a field triggers that initialization, along with every lookup in the class.
	/// </summary>
	internal static readonly byte[] Blob461785865 = HexCodec.Decode(StringTable3.Get(461785865));

	internal static readonly byte[] Blob461785878 = HexCodec.Decode(StringTable3.Get(461785878));

	internal static readonly byte[] Blob461785891 = HexCodec.Decode(StringTable3.Get(461785891));

	internal static readonly byte[] Blob461785896 = HexCodec.Decode(StringTable3.Get(461785896));

	internal static readonly byte[] Blob461785909 = HexCodec.Decode(StringTable3.Get(461785909));

	internal static readonly byte[] Blob461785922 = HexCodec.Decode(StringTable3.Get(461785922));

	internal static readonly byte[] Blob461785935 = HexCodec.Decode(StringTable3.Get(461785935));

	internal static readonly byte[] Blob461785940 = HexCodec.Decode(StringTable3.Get(461785940));

	internal static readonly byte[] Blob461785953 = HexCodec.Decode(StringTable3.Get(461785953));

	internal static readonly byte[] Blob461785966 = HexCodec.Decode(StringTable3.Get(461785966));

	internal static readonly byte[] Blob461785979 = HexCodec.Decode(StringTable3.Get(461785979));

	/// <summary>
	/// Lookups here still run strictly in declaration order, one after another. Each call completes
	/// before the next field's initializer starts.
	/// </summary>
	internal static readonly byte[] Blob461785728 = HexCodec.Decode(StringTable3.Get(461785728));

	internal static readonly byte[] Blob461785741 = HexCodec.Decode(StringTable3.Get(461785741));

	internal static readonly byte[] Blob461785754 = HexCodec.Decode(StringTable3.Get(461785754));

	internal static readonly byte[] Blob461785767 = HexCodec.Decode(StringTable3.Get(461785767));

	internal static readonly byte[] Blob461785772 = HexCodec.Decode(StringTable3.Get(461785772));

	internal static readonly byte[] Blob461785785 = HexCodec.Decode(StringTable3.Get(461785785));

	internal static readonly byte[] Blob461785798 = HexCodec.Decode(StringTable3.Get(461785798));

	internal static readonly byte[] Blob461785811 = HexCodec.Decode(StringTable3.Get(461785811));

	internal static readonly byte[] Blob461785816 = HexCodec.Decode(StringTable3.Get(461785816));

	internal static readonly byte[] Blob461785829 = HexCodec.Decode(StringTable3.Get(461785829));

	internal static readonly byte[] Blob461785842 = HexCodec.Decode(StringTable3.Get(461785842));

	internal static readonly byte[] Blob461785855 = HexCodec.Decode(StringTable3.Get(461785855));

	/// <summary>
	/// The arrays hold raw bytes with no attached meaning. Whatever interpretation they have comes
	/// entirely from the code that reads them.
	/// </summary>
	internal static readonly byte[] Blob461785604 = HexCodec.Decode(StringTable3.Get(461785604));

	internal static readonly byte[] Blob461785617 = HexCodec.Decode(StringTable3.Get(461785617));

	internal static readonly byte[] Blob461785630 = HexCodec.Decode(StringTable3.Get(461785630));

	internal static readonly byte[] Blob461785643 = HexCodec.Decode(StringTable3.Get(461785643));

	internal static readonly byte[] Blob461785648 = HexCodec.Decode(StringTable3.Get(461785648));

	internal static readonly byte[] Blob461785661 = HexCodec.Decode(StringTable3.Get(461785661));

	internal static readonly byte[] Blob461785674 = HexCodec.Decode(StringTable3.Get(461785674));

	internal static readonly byte[] Blob461785687 = HexCodec.Decode(StringTable3.Get(461785687));

	internal static readonly byte[] Blob461785692 = HexCodec.Decode(StringTable3.Get(461785692));

	internal static readonly byte[] Blob461785705 = HexCodec.Decode(StringTable3.Get(461785705));

	internal static readonly byte[] Blob461785718 = HexCodec.Decode(StringTable3.Get(461785718));

	/// <summary>
	/// Key 461784451 begins another group of lookups. As before, only the declaration order decides
	/// when each lookup runs.
	/// </summary>
	internal static readonly byte[] Blob461784451 = HexCodec.Decode(StringTable3.Get(461784451));

	internal static readonly byte[] Blob461784456 = HexCodec.Decode(StringTable3.Get(461784456));

	internal static readonly byte[] Blob461784469 = HexCodec.Decode(StringTable3.Get(461784469));

	internal static readonly byte[] Blob461784482 = HexCodec.Decode(StringTable3.Get(461784482));

	internal static readonly byte[] Blob461784495 = HexCodec.Decode(StringTable3.Get(461784495));

	internal static readonly byte[] Blob461784500 = HexCodec.Decode(StringTable3.Get(461784500));

	internal static readonly byte[] Blob461784513 = HexCodec.Decode(StringTable3.Get(461784513));

	internal static readonly byte[] Blob461784526 = HexCodec.Decode(StringTable3.Get(461784526));

	internal static readonly byte[] Blob461784539 = HexCodec.Decode(StringTable3.Get(461784539));

	internal static readonly byte[] Blob461784544 = HexCodec.Decode(StringTable3.Get(461784544));

	internal static readonly byte[] Blob461784557 = HexCodec.Decode(StringTable3.Get(461784557));

	internal static readonly byte[] Blob461784570 = HexCodec.Decode(StringTable3.Get(461784570));

	/// <summary>
	/// Because no initializer refers to another field, a field moved to a different position keeps
	/// the same decoded value.
	/// </summary>
	internal static readonly byte[] Blob461784327 = HexCodec.Decode(StringTable3.Get(461784327));

	internal static readonly byte[] Blob461784332 = HexCodec.Decode(StringTable3.Get(461784332));

	internal static readonly byte[] Blob461784345 = HexCodec.Decode(StringTable3.Get(461784345));

	internal static readonly byte[] Blob461784358 = HexCodec.Decode(StringTable3.Get(461784358));

	internal static readonly byte[] Blob461784371 = HexCodec.Decode(StringTable3.Get(461784371));

	internal static readonly byte[] Blob461784376 = HexCodec.Decode(StringTable3.Get(461784376));

	internal static readonly byte[] Blob461784389 = HexCodec.Decode(StringTable3.Get(461784389));

	internal static readonly byte[] Blob461784402 = HexCodec.Decode(StringTable3.Get(461784402));

	internal static readonly byte[] Blob461784415 = HexCodec.Decode(StringTable3.Get(461784415));

	internal static readonly byte[] Blob461784420 = HexCodec.Decode(StringTable3.Get(461784420));

	internal static readonly byte[] Blob461784433 = HexCodec.Decode(StringTable3.Get(461784433));

	internal static readonly byte[] Blob461784446 = HexCodec.Decode(StringTable3.Get(461784446));

	/// <summary>
	/// This is the last lookup before the first inline literal. Everything above it must have
	/// succeeded for execution to reach the literals.
	/// </summary>
	internal static readonly byte[] Blob461784203 = HexCodec.Decode(StringTable3.Get(461784203));

	internal static readonly byte[] Blob461784208 = HexCodec.Decode(StringTable3.Get(461784208));

	internal static readonly byte[] Blob461784221 = HexCodec.Decode(StringTable3.Get(461784221));

	internal static readonly byte[] Blob461784234 = HexCodec.Decode(StringTable3.Get(461784234));

	internal static readonly byte[] Blob461784247 = HexCodec.Decode(StringTable3.Get(461784247));

	internal static readonly byte[] Blob461784252 = HexCodec.Decode(StringTable3.Get(461784252));

	internal static readonly byte[] Blob461784265 = HexCodec.Decode(StringTable3.Get(461784265));

	/// <summary>
	/// First of the inline two-byte literals. It involves no table lookup, so its contents are
	/// fixed in source and cannot fail the way a lookup can. Paired with the next field, the first
	/// bytes are 131 and 3, which differ by 128, and the second bytes are 26 and 27, which differ
	/// by 1.
	/// </summary>
	internal static readonly byte[] ByteLiteral238 = new byte[2]
	{
		131,
		26
	};

	/// <summary>
	/// The second half of the pair: 131 − 128 = 3 and 26 + 1 = 27. All literal values lie within
	/// 0..255, the range a C# byte accepts without a cast.
	/// </summary>
	internal static readonly byte[] ByteLiteral239 = new byte[2]
	{
		3,
		27
	};

	/// <summary>
	/// This pair repeats the scheme with second bytes 28 and 29: the first bytes are 131 then 3.
	/// </summary>
	internal static readonly byte[] ByteLiteral240 = new byte[2]
	{
		131,
		28
	};

	internal static readonly byte[] ByteLiteral241 = new byte[2]
	{
		3,
		29
	};

	/// <summary>
	/// In this group of four, the first bytes run 1, 129, 129, 1. The high value therefore comes
	/// second and third here, not first as in the previous pairs, while the second bytes climb from
	/// 74 to 77.
	/// </summary>
	internal static readonly byte[] ByteLiteral242 = new byte[2]
	{
		1,
		74
	};

	internal static readonly byte[] ByteLiteral243 = new byte[2]
	{
		129,
		75
	};

	internal static readonly byte[] ByteLiteral244 = new byte[2]
	{
		129,
		76
	};

	internal static readonly byte[] ByteLiteral245 = new byte[2]
	{
		1,
		77
	};

	/// <summary>
	/// Here the first bytes are 141 and 13, again differing by 128 (141 − 128 = 13), and the second
	/// bytes are 64 and 65.
	/// </summary>
	internal static readonly byte[] ByteLiteral246 = new byte[2]
	{
		141,
		64
	};

	internal static readonly byte[] ByteLiteral247 = new byte[2]
	{
		13,
		65
	};

	/// <summary>
	/// Table lookups resume here. Literal and lookup fields are interleaved and built in
	/// declaration order, so these lookups run after the literals above.
	/// </summary>
	internal static readonly byte[] Blob461784278 = HexCodec.Decode(StringTable3.Get(461784278));

	internal static readonly byte[] Blob461784291 = HexCodec.Decode(StringTable3.Get(461784291));

	internal static readonly byte[] Blob461784296 = HexCodec.Decode(StringTable3.Get(461784296));

	internal static readonly byte[] Blob461784309 = HexCodec.Decode(StringTable3.Get(461784309));

	internal static readonly byte[] Blob461784066 = HexCodec.Decode(StringTable3.Get(461784066));

	internal static readonly byte[] Blob461784079 = HexCodec.Decode(StringTable3.Get(461784079));

	internal static readonly byte[] Blob461784084 = HexCodec.Decode(StringTable3.Get(461784084));

	internal static readonly byte[] Blob461784097 = HexCodec.Decode(StringTable3.Get(461784097));

	/// <summary>
	/// In this group of six, the second bytes run 82 to 87. The first bytes follow 129, 1, 1, 129,
	/// 129, 1, so the high and low values alternate in pairs, not strictly.
	/// </summary>
	internal static readonly byte[] ByteLiteral256 = new byte[2]
	{
		129,
		82
	};

	internal static readonly byte[] ByteLiteral257 = new byte[2]
	{
		1,
		83
	};

	internal static readonly byte[] ByteLiteral258 = new byte[2]
	{
		1,
		84
	};

	internal static readonly byte[] ByteLiteral259 = new byte[2]
	{
		129,
		85
	};

	internal static readonly byte[] ByteLiteral260 = new byte[2]
	{
		129,
		86
	};

	internal static readonly byte[] ByteLiteral261 = new byte[2]
	{
		1,
		87
	};

	/// <summary>
	/// More table lookups follow. They have the same behaviour on failure as before: any exception
	/// ends type initialization for the whole class.
	/// </summary>
	internal static readonly byte[] Blob461784110 = HexCodec.Decode(StringTable3.Get(461784110));

	internal static readonly byte[] Blob461784123 = HexCodec.Decode(StringTable3.Get(461784123));

	internal static readonly byte[] Blob461784128 = HexCodec.Decode(StringTable3.Get(461784128));

	internal static readonly byte[] Blob461784141 = HexCodec.Decode(StringTable3.Get(461784141));

	internal static readonly byte[] Blob461784154 = HexCodec.Decode(StringTable3.Get(461784154));

	internal static readonly byte[] Blob461784167 = HexCodec.Decode(StringTable3.Get(461784167));

	internal static readonly byte[] Blob461784172 = HexCodec.Decode(StringTable3.Get(461784172));

	internal static readonly byte[] Blob461784185 = HexCodec.Decode(StringTable3.Get(461784185));

	/// <summary>
	/// Key 461784966 starts another lookup group. Its position after the 461784185 lookup reflects
	/// only declaration order, not key order.
	/// </summary>
	internal static readonly byte[] Blob461784966 = HexCodec.Decode(StringTable3.Get(461784966));

	internal static readonly byte[] Blob461784979 = HexCodec.Decode(StringTable3.Get(461784979));

	internal static readonly byte[] Blob461784984 = HexCodec.Decode(StringTable3.Get(461784984));

	internal static readonly byte[] Blob461784997 = HexCodec.Decode(StringTable3.Get(461784997));

	internal static readonly byte[] Blob461785010 = HexCodec.Decode(StringTable3.Get(461785010));

	internal static readonly byte[] Blob461785023 = HexCodec.Decode(StringTable3.Get(461785023));

	internal static readonly byte[] Blob461785028 = HexCodec.Decode(StringTable3.Get(461785028));

	internal static readonly byte[] Blob461785041 = HexCodec.Decode(StringTable3.Get(461785041));

	internal static readonly byte[] Blob461785054 = HexCodec.Decode(StringTable3.Get(461785054));

	internal static readonly byte[] Blob461785067 = HexCodec.Decode(StringTable3.Get(461785067));

	internal static readonly byte[] Blob461785072 = HexCodec.Decode(StringTable3.Get(461785072));

	internal static readonly byte[] Blob461785085 = HexCodec.Decode(StringTable3.Get(461785085));

	/// <summary>
	/// These two lookups come right before a run of literals whose first bytes are all 140 or 12.
	/// </summary>
	internal static readonly byte[] Blob461784842 = HexCodec.Decode(StringTable3.Get(461784842));

	internal static readonly byte[] Blob461784855 = HexCodec.Decode(StringTable3.Get(461784855));

	/// <summary>
	/// Each pair in this run has first bytes 140 and 12 (140 − 128 = 12) and consecutive second
	/// bytes, starting at 232 and 233.
	/// </summary>
	internal static readonly byte[] ByteLiteral284 = new byte[2]
	{
		140,
		232
	};

	internal static readonly byte[] ByteLiteral285 = new byte[2]
	{
		12,
		233
	};

	/// <summary>
	/// The next pair uses second bytes 234 and 235, continuing directly from the previous pair.
	/// </summary>
	internal static readonly byte[] ByteLiteral286 = new byte[2]
	{
		140,
		234
	};

	internal static readonly byte[] ByteLiteral287 = new byte[2]
	{
		12,
		235
	};

	/// <summary>
	/// The second bytes jump to 246 and 247 here, then return to 236 and 237 in the next pair.
	/// Declaration order is therefore not numeric order for these literals either.
	/// </summary>
	internal static readonly byte[] ByteLiteral288 = new byte[2]
	{
		140,
		246
	};

	internal static readonly byte[] ByteLiteral289 = new byte[2]
	{
		12,
		247
	};

	internal static readonly byte[] ByteLiteral290 = new byte[2]
	{
		140,
		236
	};

	internal static readonly byte[] ByteLiteral291 = new byte[2]
	{
		12,
		237
	};

	/// <summary>
	/// This pair's second bytes are 148 and 149, well below the 232–247 range used by the pairs
	/// just above.
	/// </summary>
	internal static readonly byte[] ByteLiteral292 = new byte[2]
	{
		140,
		148
	};

	internal static readonly byte[] ByteLiteral293 = new byte[2]
	{
		12,
		149
	};

	/// <summary>
	/// Two more hex lookups come before the only plain-text fields in the class.
	/// </summary>
	internal static readonly byte[] Blob461784860 = HexCodec.Decode(StringTable3.Get(461784860));

	internal static readonly byte[] Blob461784873 = HexCodec.Decode(StringTable3.Get(461784873));

	/// <summary>
	/// Unlike every other lookup here, this result is kept as a string and not passed through
	/// HexCodec.Decode. Strings are immutable, so this value cannot be changed by readers the way
	/// the shared arrays can.
	/// </summary>
	internal static readonly string Text461784886 = StringTable3.Get(461784886);

	/// <summary>
	/// This is the second and last field stored as a string, fetched with the same direct Get call
	/// and no decoding.
	/// </summary>
	internal static readonly string Text461784899 = StringTable3.Get(461784899);

	/// <summary>
	/// Hex decoding resumes for these two lookups, which come before the longest run of inline
	/// literals.
	/// </summary>
	internal static readonly byte[] Blob461784904 = HexCodec.Decode(StringTable3.Get(461784904));

	internal static readonly byte[] Blob461784917 = HexCodec.Decode(StringTable3.Get(461784917));

	/// <summary>
	/// This pair uses first bytes 140 and 12 with second bytes 80 and 81, the same shape as the
	/// earlier 140/12 pairs.
	/// </summary>
	internal static readonly byte[] ByteLiteral300 = new byte[2]
	{
		140,
		80
	};

	internal static readonly byte[] ByteLiteral301 = new byte[2]
	{
		12,
		81
	};

	/// <summary>
	/// This group of four uses first bytes 142, 14, 174 and 46. Both pairs differ by 128 (142 − 14
	/// and 174 − 46), and the two pairs differ from each other by 32 (174 − 142). The second bytes
	/// alternate between 8 and 9.
	/// </summary>
	internal static readonly byte[] ByteLiteral302 = new byte[2]
	{
		142,
		8
	};

	internal static readonly byte[] ByteLiteral303 = new byte[2]
	{
		14,
		9
	};

	internal static readonly byte[] ByteLiteral304 = new byte[2]
	{
		174,
		8
	};

	internal static readonly byte[] ByteLiteral305 = new byte[2]
	{
		46,
		9
	};

	/// <summary>
	/// The same four-byte pattern of 142, 14, 174 and 46 repeats here with second bytes 10 and 11.
	/// </summary>
	internal static readonly byte[] ByteLiteral306 = new byte[2]
	{
		142,
		10
	};

	internal static readonly byte[] ByteLiteral307 = new byte[2]
	{
		14,
		11
	};

	internal static readonly byte[] ByteLiteral308 = new byte[2]
	{
		174,
		10
	};

	internal static readonly byte[] ByteLiteral309 = new byte[2]
	{
		46,
		11
	};

	/// <summary>
	/// The scheme repeats with first bytes 140, 12, 172 and 44. Again 172 − 140 = 32 and each pair
	/// differs by 128, with second bytes 112 and 113.
	/// </summary>
	internal static readonly byte[] ByteLiteral310 = new byte[2]
	{
		140,
		112
	};

	internal static readonly byte[] ByteLiteral311 = new byte[2]
	{
		12,
		113
	};

	internal static readonly byte[] ByteLiteral312 = new byte[2]
	{
		172,
		112
	};

	internal static readonly byte[] ByteLiteral313 = new byte[2]
	{
		44,
		113
	};

	/// <summary>
	/// Same four-value layout as the 142/174 group above, this time with second bytes 38 and 39.
	/// </summary>
	internal static readonly byte[] ByteLiteral314 = new byte[2]
	{
		142,
		38
	};

	internal static readonly byte[] ByteLiteral315 = new byte[2]
	{
		14,
		39
	};

	internal static readonly byte[] ByteLiteral316 = new byte[2]
	{
		174,
		38
	};

	internal static readonly byte[] ByteLiteral317 = new byte[2]
	{
		46,
		39
	};

	/// <summary>
	/// First bytes 143 and 15 (143 − 128 = 15), with second bytes 0 and 1.
	/// </summary>
	internal static readonly byte[] ByteLiteral318 = new byte[2]
	{
		143,
		0
	};

	internal static readonly byte[] ByteLiteral319 = new byte[2]
	{
		15,
		1
	};

	/// <summary>
	/// Pair with first bytes 140 and 12 and second bytes 32 and 33.
	/// </summary>
	internal static readonly byte[] ByteLiteral320 = new byte[2]
	{
		140,
		32
	};

	internal static readonly byte[] ByteLiteral321 = new byte[2]
	{
		12,
		33
	};

	/// <summary>
	/// Pair with first bytes 140 and 12 and second bytes 2 and 3.
	/// </summary>
	internal static readonly byte[] ByteLiteral322 = new byte[2]
	{
		140,
		2
	};

	internal static readonly byte[] ByteLiteral323 = new byte[2]
	{
		12,
		3
	};

	/// <summary>
	/// These four use first bytes 142 and 14, with second bytes 0, 1, 2 and 3. The two pairs share
	/// their first bytes and differ only in the second.
	/// </summary>
	internal static readonly byte[] ByteLiteral324 = new byte[2]
	{
		142,
		0
	};

	internal static readonly byte[] ByteLiteral325 = new byte[2]
	{
		14,
		1
	};

	internal static readonly byte[] ByteLiteral326 = new byte[2]
	{
		142,
		2
	};

	internal static readonly byte[] ByteLiteral327 = new byte[2]
	{
		14,
		3
	};

	/// <summary>
	/// Pair with first bytes 140 and 12 and second bytes 226 and 227.
	/// </summary>
	internal static readonly byte[] ByteLiteral328 = new byte[2]
	{
		140,
		226
	};

	internal static readonly byte[] ByteLiteral329 = new byte[2]
	{
		12,
		227
	};

	/// <summary>
	/// These four share first bytes 140 and 12 in alternation, with second bytes climbing from 20
	/// to 23.
	/// </summary>
	internal static readonly byte[] ByteLiteral330 = new byte[2]
	{
		140,
		20
	};

	internal static readonly byte[] ByteLiteral331 = new byte[2]
	{
		12,
		21
	};

	internal static readonly byte[] ByteLiteral332 = new byte[2]
	{
		140,
		22
	};

	internal static readonly byte[] ByteLiteral333 = new byte[2]
	{
		12,
		23
	};

	/// <summary>
	/// This is the last inline literal pair: first bytes 140 and 12, second bytes 228 and 229.
	/// </summary>
	internal static readonly byte[] ByteLiteral334 = new byte[2]
	{
		140,
		228
	};

	internal static readonly byte[] ByteLiteral335 = new byte[2]
	{
		12,
		229
	};

	/// <summary>
	/// The final run of hex lookups starts here, again with keys that are not in ascending order.
	/// </summary>
	internal static readonly byte[] Blob461784930 = HexCodec.Decode(StringTable3.Get(461784930));

	internal static readonly byte[] Blob461784943 = HexCodec.Decode(StringTable3.Get(461784943));

	internal static readonly byte[] Blob461784948 = HexCodec.Decode(StringTable3.Get(461784948));

	internal static readonly byte[] Blob461784705 = HexCodec.Decode(StringTable3.Get(461784705));

	internal static readonly byte[] Blob461784718 = HexCodec.Decode(StringTable3.Get(461784718));

	/// <summary>
	/// Last initializer in the class. Once it returns without throwing, type initialization is
	/// complete and every field above holds its final reference.
	/// </summary>
	internal static readonly byte[] Blob461784731 = HexCodec.Decode(StringTable3.Get(461784731));
}
