/*
 * Routes card-reader commands to one of two backends, a DeviceController or a legacy
 * IDataListener, and relays reader events back to the application's callbacks on background
 * threads. GetInstance creates one DeviceManager lazily, and its constructor registers three
 * adapter objects with both backends. The static controllerActive flag picks the backend. Most
 * command methods first answer a NONE state with NOT_CONNECTED, then call CheckCallbacks, then
 * call the controller when the flag is set, or else the legacy listener or a COMMAND_NOT_AVAILABLE
 * reply. Errors and events reach the application through readerCallbacks, so SetDevice has to run
 * before any command that calls CheckCallbacks.
 */
using System;
using VelleRex;
using UiMessage = DisplayMessage;

internal  sealed partial class DeviceManager{
/// <summary>
/// The adapters are built before they are registered, because SetCallbacks and SetDisplayCallback
/// receive them at once. They are stored in static fields even though they are created here.
/// GetInstance constructs at most one DeviceManager, so each adapter is created once.
/// SetBusy(false) leaves the controller idle before any command arrives.
/// </summary>
private DeviceManager(TransactionContext context){
this.context=context;
commandBridge=new  DeviceCommandBridge(this);
callbackAdapter=new  CallbackAdapter(this);
resultForwarder=new  ResultForwarder(this);
this.controller=DeviceController.GetInstance(context);
this.controller.SetCallbacks(commandBridge);
this.controller.SetDisplayCallback(resultForwarder);
this.controller.SetBusy(false);
// The legacy listener comes from the same context and is given callbackAdapter, so each backend
// reports through an adapter that holds this manager.
this.legacyListener=IDataListener.fvv(context);
this.legacyListener.fvv(callbackAdapter);
}
/// <summary>
/// Once this is set, GetInstance returns it to every caller and ignores the context passed on later
/// calls.
/// </summary>
private static  DeviceManager instance =null;
private static readonly object instanceLock=new object();
/// <summary>
/// Selects the backend. When true, commands go to the DeviceController and GetState asks the
/// controller. When false, the legacy listener handles commands and reports state. Being static, it
/// is shared by all code in the process. OpenSession reads and sets it inside lock(this), while
/// StartReading, StartReadingNamed, PowerOff, Reset and StopReading write it without taking that
/// lock.
/// </summary>
private static  bool controllerActive =false;
private static  DeviceCommandBridge commandBridge =null;
private static  CallbackAdapter callbackAdapter =null;
private static  ResultForwarder resultForwarder =null;
/// <summary>
/// Remembered USB path. StartReadingNamed stores it when it connects from the NONE state, and
/// StartReading and StartReadingNamed both clear it on entry. OpenSession therefore reconnects by
/// path only after a named start. An empty value means plain ConnectUsb.
/// </summary>
private static  string devicePath =string.Empty;
/// <summary>
/// The double work is done under instanceLock, so two threads racing on the first call still share
/// one object. The context argument matters only on that first call.
/// </summary>
internal static  DeviceManager GetInstance(TransactionContext context){
lock(instanceLock){
if(DeviceManager.instance==null){
DeviceManager.instance=new DeviceManager(context);
}
return DeviceManager.instance;
}
}
internal  IReaderCallbacks GetDevice(){
return this.readerCallbacks;
}
/// <summary>
/// Every async sender below reads readerCallbacks when its thread runs, not when it is started.
/// Replacing the callbacks here therefore also redirects events whose threads have not yet run.
/// Each call also registers the three adapters again with both backends.
/// </summary>
internal  void SetDevice(IReaderCallbacks callbacks){
this.readerCallbacks=callbacks;
this.controller.SetCallbacks(commandBridge);
this.controller.SetDisplayCallback(resultForwarder);
this.legacyListener.fvv(callbackAdapter);
}
internal  ISessionCallbacks GetEventSink(){
return this.sessionCallbacks;
}
/// <summary>
/// sessionCallbacks is optional. SendFlagTextAsyncK falls back to readerCallbacks when it is null,
/// and the string-map SendEmvConfigAsync raises nothing without it.
/// </summary>
internal  void SetEventSink(ISessionCallbacks callbacks){
this.sessionCallbacks=callbacks;
}
private  IReaderCallbacks readerCallbacks;
private  ISessionCallbacks sessionCallbacks;
private  DeviceController controller;
private  IDataListener legacyListener;
/// <summary>
/// Connects whichever link the legacy listener reports. controllerActive is false on entry, so
/// GetState reads the legacy listener here. USB reconnects through ConnectUsbByPath when
/// StartReadingNamed left a path, and through ConnectUsb otherwise. AUDIO starts the audio path.
/// The flag is then set true in every case, including NONE, so later GetState calls ask the
/// controller. A second OpenSession does nothing until some method clears the flag.
/// </summary>
internal  void OpenSession(){
lock(this){
if(DeviceManager.controllerActive==false){
if(this.GetState()==LegacyCardState.USB){
// A case-insensitive comparison with the empty string only tells empty from non-empty, so any
// saved path, whatever its case, goes to ConnectUsbByPath.
if(DeviceManager.devicePath.Equals(string.Empty,global::System.StringComparison.OrdinalIgnoreCase)==false){
this.controller.ConnectUsbByPath(devicePath);
}else{
this.controller.ConnectUsb();
}
}else{
if(this.GetState()==LegacyCardState.AUDIO){
this.controller.StartAudio();
}
}
// Setting the flag inside the same lock keeps two concurrent OpenSession calls from both
// connecting.
DeviceManager.controllerActive=true;
}
}
}
private TransactionContext context;
/// <summary>
/// Guards commands whose outcome is reported through readerCallbacks. It either returns true or
/// throws NullReferenceException, so the empty false branches in its callers are never taken. A
/// missing SetDevice therefore shows up as an exception on the caller's thread.
/// </summary>
private  bool CheckCallbacks(){
if(this.readerCallbacks==null){
throw new  global::System.NullReferenceException(StringTable3.gfm(461829548));
}else{
return true;
}
}
/// <summary>
/// Each Send or Raise method in this group runs one readerCallbacks method on a new dedicated
/// Thread and returns at once. The delegate captures this, so a null readerCallbacks throws on that
/// new thread, not in the caller. Two calls in a row start two threads, so the application can see
/// their events in either order.
/// </summary>
internal  void StartCheckCardAsync(emvswipeapi_pcwd.CheckCardMode mode){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(mode);}).Start();
}
/// <summary>
/// Passes null options to the two-argument overload, so both forms raise the same OnEvent(state,
/// options) callback.
/// </summary>
internal  void SendAsync(ReaderState state){
this.SendAsyncWithOptions(state,null);
}
internal  void SendAsyncWithOptions(ReaderState state,global::System.Collections.Generic.Dictionary<string,string> options){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(state,options);}).Start();
}
internal  void SendFlagAsync(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag);}).Start();
}
internal  void SendFlagAsyncWithOptions(bool flag,global::System.Collections.Generic.Dictionary<string,string> options){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,options);}).Start();
}
internal  void SendDetailedAsync(bool flag,string first,string second,int number){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,first,second,number);}).Start();
}
internal  void SendFlagAsyncB(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(flag);}).Start();
}
internal  void SendFlagAsyncWithOptionsB(bool flag,global::System.Collections.Generic.Dictionary<string,string> options){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(flag,options);}).Start();
}
internal  void SendWqAsync(StatusKindB kind,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(kind,text);}).Start();
}
internal  void SendBeMapAsync(global::System.Collections.Generic.Dictionary<string,string> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(data);}).Start();
}
internal  void SendEmAsync(ErrorCode2 code){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(code);}).Start();
}
internal  void SendEmTextAsync(ErrorCode2 code,string text){
// The ?? assignment builds the ThreadStart on the first call and stores it in a static field.
// Later calls start new threads on that same delegate.
new global::System.Threading.Thread(AsyncDelegateCache.cachedStart ?? (AsyncDelegateCache.cachedStart=new global::System.Threading.ThreadStart(AsyncDelegateCache.Instance.daa))).Start();
}
internal  void SendTextAsync(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(text);}).Start();
}
internal  void SendTextAsyncB(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(text);}).Start();
}
internal  void SendTextAsyncC(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(text);}).Start();
}
internal  void SendDetailedAsyncB(bool flag,string first,string second,int number){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(flag,first,second,number);}).Start();
}
internal  void SendFlagAsyncC(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(flag);}).Start();
}
internal  void SendFlagIntAsync(bool flag,string text,int number){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,text,number);}).Start();
}
internal  void SendFlagTextAsync(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,text);}).Start();
}
internal  void SendCommandWithText(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnMessage(text);}).Start();
}
/// <summary>
/// SendBeMapAsync is overloaded by dictionary type, and the compiler picks the overload from the
/// argument. The string, int, TlvParseResult and object-valued event forms raise OnEvent, while the
/// SendBeMapAsyncB forms raise OnPrompt.
/// </summary>
internal  void SendBeMapAsync(global::System.Collections.Generic.Dictionary<int,string> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(data);}).Start();
}
internal  void SendFlagTextAsyncB(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(flag,text);}).Start();
}
internal  void SendFlagTextAsyncC(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(flag,text);}).Start();
}
internal  void SendFlagTextIntLocal(bool flag,string text,int number){
}
internal  void SendFlagLocal(bool flag){
}
internal  void SendEiLocal(StatusValueB status,string text,int number){
}
internal  void SendFlagOptionsAsync(bool flag,global::System.Collections.Generic.Dictionary<string,string> options){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(flag,options);}).Start();
}
internal  void SendGsAsync(LegacyModeValue mode,global::System.Collections.Generic.Dictionary<string,object> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(mode,data);}).Start();
}
internal  void SendEiTextLocal(StatusValueB status,string text){
}
internal  void SendBeMapAsyncB(global::System.Collections.Generic.Dictionary<string,string> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(data);}).Start();
}
internal  void SendBeAsync(TlvParseResult result){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(result);}).Start();
}
internal  void SendBeMapAsync(global::System.Collections.Generic.Dictionary<string,TlvParseResult> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(data);}).Start();
}
internal  void SendBeTextAsync(TlvParseResult result,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(result,text);}).Start();
}
internal  void SendBeMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(data);}).Start();
}
internal  void SendBeMapAsyncB(global::System.Collections.Generic.Dictionary<string,TlvParseResult> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(data);}).Start();
}
internal  void SendBeMapAsyncB(global::System.Collections.Generic.Dictionary<string,object> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(data);}).Start();
}
internal  void SendPxListAsync(global::System.Collections.Generic.List<string> items){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(items);}).Start();
}
internal  void SendEmptyCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent();}).Start();
}
internal  void RaisePromptAsync(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt();}).Start();
}
internal  void RaiseGenericEventAsync(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult();}).Start();
}
internal  void SendTextAsyncE(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnError(text);}).Start();
}
internal  void SendStatusCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnMessage();}).Start();
}
internal  void SendTextAsyncF(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnDisplay(text);}).Start();
}
internal  void SendInfoCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnError();}).Start();
}
internal  void SendQbTextAsync(UiMessage message,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(message,text);}).Start();
}
internal  void SendResetCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnDisplay();}).Start();
}
internal  void SendTextAsyncG(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnProcess(text);}).Start();
}
internal  void SendTextAsyncH(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnComplete(text);}).Start();
}
internal  void SendVersionCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnProcess();}).Start();
}
internal  void SendObjectMapAsyncC(global::System.Collections.Generic.Dictionary<string,string> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(data);}).Start();
}
internal  void SendSelfTestCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnComplete();}).Start();
}
internal  void SendKeyCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnReset();}).Start();
}
internal  void SendDisplayCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnConnect();}).Start();
}
/// <summary>
/// This overload takes PromptTextSet items. The List&lt;string&gt; overload above raises the same
/// OnEvent name with plain strings.
/// </summary>
internal  void SendPxListAsync(global::System.Collections.Generic.List<PromptTextSet> items){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(items);}).Start();
}
internal  void SendPxAsync(PromptTextSet texts){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(texts);}).Start();
}
internal  void SendTextAsyncI(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnReset(text);}).Start();
}
internal  void SendFlagAsyncD(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnError(flag);}).Start();
}
/// <summary>
/// This Dictionary&lt;string,string&gt; overload raises OnMessage to the application. The
/// Dictionary&lt;string,object&gt; overload further down instead builds and sends a check-card
/// request to a backend.
/// </summary>
internal  void SendCheckCardMapAsync(global::System.Collections.Generic.Dictionary<string,string> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnMessage(data);}).Start();
}
internal  void SendTextAsyncJ(string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnConnect(text);}).Start();
}
internal  void SendEmOptionsAsync(ErrorCode2 code,global::System.Collections.Generic.Dictionary<string,string> options){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(code,options);}).Start();
}
internal  void SendFlagTextAsyncD(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnMessage(flag,text);}).Start();
}
internal  void SendStringArrayAsync(string[] items){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(items);}).Start();
}
internal  void SendStringArrayAsyncB(string[] items){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnPrompt(items);}).Start();
}
internal  void SendGgAsync(StatusValue status){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(status);}).Start();
}
internal  void SendFlagAsyncE(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnDisplay(flag);}).Start();
}
internal  void SendGoTextAsync(ResponseSet response,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(response,text);}).Start();
}
internal  void SendPrintCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnCardDetected();}).Start();
}
internal  void SendPowerStatusAsync(Lorbetix.ValsaVel.ClassicDesktop.PowerSource source,Lorbetix.ValsaVel.ClassicDesktop.BatteryStatus status){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(source,status);}).Start();
}
internal  void SendPowerSourceAsync(Lorbetix.ValsaVel.ClassicDesktop.PowerSource source){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(source);}).Start();
}
internal  void SendLedCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnSignal();}).Start();
}
internal  void SendIntAsync(int number){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(number);}).Start();
}
internal  void SendResetReasonAsync(bool flag,Lorbetix.ValsaVel.ClassicDesktop.DeviceResetReason reason){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,reason);}).Start();
}
internal  void SendBeepCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnReady();}).Start();
}
internal  void SendTamperCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnInitialized();}).Start();
}
internal  void SendLockCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnIdle();}).Start();
}
internal  void SendUnlockCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnTimeout();}).Start();
}
internal  void SendCardCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnDisconnect();}).Start();
}
internal  void SendSqTextAsync(EnvelopeState state,string text){
// Uses a small argument object instead of a lambda. Its fields hold the manager and the values,
// and its method, run as the thread body, raises OnEvent with them. Threading works the same as
// for the lambda senders.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new SendDeviceCommandArgs(){dbo=this,dbm=state,dbn=text}.dbp)).Start();
}
internal  void SendOdMapAsync(LegacyLevel level,global::System.Collections.Generic.Dictionary<string,object> data){
// Same argument-object pattern, carrying a LegacyLevel and a dictionary to OnEvent.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new OdDictCallArgs(){ddb=this,dcz=level,dda=data}.ddc)).Start();
}
internal  void SendRemoveCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnStart();}).Start();
}
internal  void SendAlIntAsync(LegacyPriority priority,int number){
// Same pattern, carrying a LegacyPriority and an int to OnEvent.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new AlIntCallArgs(){dft=this,dfr=priority,dfs=number}.dfu)).Start();
}
internal  void SendFlagAsyncF(bool flag){
// Same pattern. The flag ends up in OnProcess, not OnEvent.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new BoolFlagArgs(){dej=this,dei=flag}.dek)).Start();
}
internal  void SendFlagAsyncG(bool flag){
// Same pattern. The flag ends up in OnComplete.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new BoolFlagArgsC(){dhe=this,dhd=flag}.dhf)).Start();
}
internal  void SendFlagTextAsyncE(bool flag,string text){
// Same pattern. Flag and text end up in OnError.
new global::System.Threading.Thread(new global::System.Threading.ThreadStart(new BoolStringArgsB(){dip=this,din=flag,dio=text}.diq)).Start();
}
internal  void SendEjectCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnSelectAccount();}).Start();
}
internal  void SendResumeCommand(){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnCancel();}).Start();
}
internal  void SendGkAsync(OrderValue order){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(order);}).Start();
}
internal  void SendIntIntTextAsync(int first,int second,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(first,second,text);}).Start();
}
internal  void SendWdAsync(LevelValue level){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(level);}).Start();
}
internal  void SendArAsync(FlagValue value){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(value);}).Start();
}
internal  void SendFlagTextAsyncF(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnDisplay(flag,text);}).Start();
}
internal  void SendTextLocal(string text){
}
internal  void SendFlagTextAsyncG(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnProcess(flag,text);}).Start();
}
internal  void SendFlagTwoTextAsync(bool flag,string first,string second){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnEvent(flag,first,second);}).Start();
}
internal  void SendFlagTextAsyncH(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnComplete(flag,text);}).Start();
}
internal  void SendFlagTextAsyncI(bool flag,string text){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnReset(flag,text);}).Start();
}
internal  void SendFlagAsyncH(bool flag){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnReset(flag);}).Start();
}
/// <summary>
/// Second SendObjectMapAsyncC overload. Both raise OnResult, one with string values and this one
/// with object values.
/// </summary>
internal  void SendObjectMapAsyncC(global::System.Collections.Generic.Dictionary<string,object> data){
new global::System.Threading.Thread(delegate(){this.readerCallbacks.OnResult(data);}).Start();
}
internal  void SendFlagTextAsyncK(bool flag,string text){
// Runs on a Task started with Task.Start, so it is scheduled on the current TaskScheduler instead
// of a dedicated thread. An exception from the callback is held in the Task rather than thrown on
// a thread of its own. With a session sink present, OnNotify receives the flag and text. Without
// one, readerCallbacks receives OnEvent(UNKNOWN, empty) and the flag and text are not delivered.
new global::System.Threading.Tasks.Task(delegate(){if(this.sessionCallbacks!=null){this.sessionCallbacks.OnNotify(flag,text);}else{this.readerCallbacks.OnEvent(ResponseSet.UNKNOWN,string.Empty);}}).Start();
}
internal  void SendEmvConfigAsync(global::System.Collections.Generic.Dictionary<string,string> data){
// With no session sink set, nothing is raised; there is no fallback to readerCallbacks here.
new global::System.Threading.Tasks.Task(delegate(){if(this.sessionCallbacks!=null){this.sessionCallbacks.OnNotify(data);}}).Start();
}
/// <summary>
/// Both conversions are done by DeviceController's static helpers, so the text format is defined
/// there and not in this class.
/// </summary>
internal static  global::System.Collections.Generic.Dictionary<string,string> DecodeDictionary(string text){
return DeviceController.ParseQueryString(text);
}
internal static  string EncodeDictionary(global::System.Collections.Generic.Dictionary<string,string> data){
return DeviceController.BuildQueryString(data);
}
internal static  string ProcessString(string text){
return IDataListener.iej(text);
}
internal static  string GetLibraryVersion(){
global::System.Version version=typeof(DeviceManager).Assembly.GetName().Version;
return version.Major.ToString()+StringTable3.gfm(461829596)+version.Minor.ToString()+StringTable3.gfm(461829596)+version.Build.ToString();
}
/// <summary>
/// Asks whichever backend controllerActive selects and maps the answer to LegacyCardState. Each
/// call queries again, so the chains of GetState tests in the methods below can get different
/// answers if the device state changes between them.
/// </summary>
internal  LegacyCardState GetState(){
if(DeviceManager.controllerActive){
return RecordConverter.ConvertLegacyCheckModeToState(this.controller.GetCurrentStateKind());
}else{
return RecordConverter.ConvertSwipeModeToState(this.legacyListener.ieg());
}
}
/// <summary>
/// Acts only when the reported state is NONE. It then clears controllerActive if it was set and, in
/// both cases, calls fwx on the legacy listener. AUDIO, USB and any other state raise
/// AUDIO_ALREADY_STARTED, CONNECTION_TYPE_MISMATCH or UNKNOWN through OnEvent on a new thread and
/// change nothing.
/// </summary>
internal  void PowerOff(){
if(this.CheckCallbacks()==false){
}else{
if(this.GetState()==LegacyCardState.NONE){
if(DeviceManager.controllerActive==true){
// Clearing the flag before fwx makes any later GetState ask the legacy listener again.
DeviceManager.controllerActive=false;
this.legacyListener.fwx();
}else{
this.legacyListener.fwx();
}
}else{
if(this.GetState()==LegacyCardState.AUDIO){
this.SendGoTextAsync(ResponseSet.AUDIO_ALREADY_STARTED,string.Empty);
}else{
if(this.GetState()==LegacyCardState.USB){
this.SendGoTextAsync(ResponseSet.CONNECTION_TYPE_MISMATCH,string.Empty);
}else{
this.SendGoTextAsync(ResponseSet.UNKNOWN,string.Empty);
}
}
}
}
}
/// <summary>
/// Acts only in AUDIO state, clearing controllerActive if it was set and calling fwy on the legacy
/// listener. USB answers CONNECTION_TYPE_MISMATCH, NONE answers NOT_CONNECTED, and anything else
/// answers UNKNOWN.
/// </summary>
internal  void Reset(){
if(this.CheckCallbacks()==false){
}else{
if(this.GetState()==LegacyCardState.AUDIO){
if(DeviceManager.controllerActive==true){
DeviceManager.controllerActive=false;
this.legacyListener.fwy();
}else{
this.legacyListener.fwy();
}
}else{
if(this.GetState()==LegacyCardState.USB){
this.SendGoTextAsync(ResponseSet.CONNECTION_TYPE_MISMATCH,string.Empty);
}else{
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
this.SendGoTextAsync(ResponseSet.UNKNOWN,string.Empty);
}
}
}
}
}
/// <summary>
/// devicePath is cleared before any check, so even a rejected call forgets a path saved by
/// StartReadingNamed. A later OpenSession then falls back to ConnectUsb.
/// </summary>
internal  void StartReading(){
DeviceManager.devicePath=string.Empty;
if(this.CheckCallbacks()==false){
}else{
if(this.GetState()==LegacyCardState.NONE){
// The flag is set before ConnectUsb, so any GetState during or after the connect asks the
// controller.
DeviceManager.controllerActive=true;
this.controller.ConnectUsb();
}else{
if(this.GetState()==LegacyCardState.AUDIO){
this.SendGoTextAsync(ResponseSet.CONNECTION_TYPE_MISMATCH,string.Empty);
}else{
if(this.GetState()==LegacyCardState.USB){
this.SendGoTextAsync(ResponseSet.USB_ALREADY_CONNECTED,string.Empty);
}else{
this.SendGoTextAsync(ResponseSet.UNKNOWN,string.Empty);
}
}
}
}
}
/// <summary>
/// Runs the same checks as StartReading, but with a caller-given path.
/// </summary>
internal  void StartReadingNamed(string path){
DeviceManager.devicePath=string.Empty;
if(this.CheckCallbacks()==false){
}else{
if(this.GetState()==LegacyCardState.NONE){
DeviceManager.controllerActive=true;
// The path is kept only when the state is NONE and a connect is attempted, which lets OpenSession
// reconnect to the same device by path.
DeviceManager.devicePath=path;
this.controller.ConnectUsbByPath(path);
}else{
if(this.GetState()==LegacyCardState.AUDIO){
this.SendGoTextAsync(ResponseSet.CONNECTION_TYPE_MISMATCH,string.Empty);
}else{
if(this.GetState()==LegacyCardState.USB){
this.SendGoTextAsync(ResponseSet.USB_ALREADY_CONNECTED,string.Empty);
}else{
this.SendGoTextAsync(ResponseSet.UNKNOWN,string.Empty);
}
}
}
}
}
/// <summary>
/// Unlike most commands, it skips CheckCallbacks. In USB state it disconnects only when
/// controllerActive is set, clearing the flag first; USB with the flag already clear does nothing.
/// AUDIO, NONE and other states only raise an error event, on a thread that reads readerCallbacks,
/// which may still be null at this point.
/// </summary>
internal  void StopReading(){
if(this.GetState()==LegacyCardState.USB){
if(DeviceManager.controllerActive==true){
DeviceManager.controllerActive=false;
this.controller.DisconnectUsb();
}
}else{
if(this.GetState()==LegacyCardState.AUDIO){
this.SendGoTextAsync(ResponseSet.CONNECTION_TYPE_MISMATCH,string.Empty);
}else{
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
this.SendGoTextAsync(ResponseSet.UNKNOWN,string.Empty);
}
}
}
}
/// <summary>
/// Shows the shape shared by most methods below. A NONE state answers NOT_CONNECTED without
/// touching either backend, and CheckCallbacks then ensures readerCallbacks is set. The controller
/// runs its operation when controllerActive is set; otherwise the legacy listener's counterpart
/// runs. Later methods differ only in which operation each backend gets, or in answering
/// COMMAND_NOT_AVAILABLE for one of them.
/// </summary>
internal  void Pause(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunCOperation();
}else{
this.legacyListener.fwg();
}
}
}
}
/// <summary>
/// Controller-only command. With the legacy backend the list is not sent, and COMMAND_NOT_AVAILABLE
/// is raised instead.
/// </summary>
internal  void SendStringListCommand(global::System.Collections.Generic.List<string> items){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunSvOperation(items);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendIntCommand(int number){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunFrOperation(number);
}else{
// The error text joins two table strings. Resume below uses the same prefix with a different
// lookup text.
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,RecordLabels.RecordLabel11+UiText.LookupText21);
}
}
}
}
internal  void Resume(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunGtOperation();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,RecordLabels.RecordLabel11+UiText.LookupText22);
}
}
}
}
internal  void Abort(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunBfOperation();
}else{
this.legacyListener.fwh();
}
}
}
}
/// <summary>
/// The legacy side calls the fwh overload that takes text, while Abort above calls fwh with no
/// argument.
/// </summary>
internal  void SendTextCommand(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunSrOperation(text);
}else{
this.legacyListener.fwh(text);
}
}
}
}
/// <summary>
/// With the controller, this Dictionary&lt;string,string&gt; overload is loaded through
/// LoadPageTable, the same call that SendCheckCardMapAsync and the Dictionary&lt;int,string[]&gt;
/// SendBeMapAsync use. The legacy side gets fvz.
/// </summary>
internal  void SendPairMapAsync(global::System.Collections.Generic.Dictionary<string,string> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.LoadPageTable(data);
}else{
this.legacyListener.fvz(data);
}
}
}
}
/// <summary>
/// Each backend expects its own record shape, so the prompt texts go through a different
/// RecordConverter method for each backend before sending.
/// </summary>
internal  void SendPromptTexts(PromptTextSet texts){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunVnOperation(RecordConverter.ConvertReadingToRecordA(texts));
}else{
this.legacyListener.fvw(RecordConverter.ConvertReadingToRecordB(texts));
}
}
}
}
internal  void Finish(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunRrOperation();
}else{
this.legacyListener.fwi();
}
}
}
}
internal  void SendTextCommandB(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunOlOperation(text);
}else{
this.legacyListener.fwi(text);
}
}
}
}
/// <summary>
/// Returns false on NONE, on a rejected purchase type, or from the backend, and otherwise returns
/// the backend's result. The controller receives the caller's dictionary itself. The legacy path
/// pulls out individual values and goes through SendPaymentAsync.
/// </summary>
internal  bool SendCardData(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
return false;
}else{
if(this.CheckCallbacks()==false){
return false;
}else{
if(DeviceManager.controllerActive==true){
// When a purchase type is present it must cast to PurchaseType. A failure reports INPUT_INVALID
// with a message and returns false before anything is sent.
if(data.ContainsKey(StringTable3.gfm(461826619))==true){
PurchaseType purchaseType;
try{
purchaseType=(PurchaseType)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461826619));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,StringTable3.gfm(461826637));
return false;
}
ProductType productType=RecordConverter.ToTransactionKind(purchaseType);
// Writes the converted ProductType back into the caller's dictionary, so after the call that entry
// no longer holds the PurchaseType the caller put there.
TextAndDictionaryExtensions.SetObjectValue(data,StringTable3.gfm(461826619),productType);
}
return this.controller.SetAmount(data);
}else{
// The legacy path reads three strings and the purchase type leniently. Any lookup or cast failure
// falls back to empty text or GOODS instead of rejecting the call.
string first=string.Empty;
try{
first=(string)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825445));
}catch(global::System.Exception){
first=string.Empty;
}
string second=string.Empty;
try{
second=(string)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825456));
}catch(global::System.Exception){
second=string.Empty;
}
string third=string.Empty;
try{
third=(string)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825483));
}catch(global::System.Exception){
third=string.Empty;
}
PurchaseType purchaseKind=PurchaseType.GOODS;
try{
purchaseKind=(PurchaseType)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461826619));
}catch(global::System.Exception){
purchaseKind=PurchaseType.GOODS;
}
// Goes through SendPaymentAsync, which repeats the state and callback checks. With
// controllerActive still false, it sends to the legacy listener and returns that result.
return this.SendPaymentAsync(first,second,third,purchaseKind);
}
}
}
}
/// <summary>
/// Returns false after raising NOT_CONNECTED on NONE, and otherwise returns the backend's boolean.
/// The controller receives a new four-entry dictionary under the same keys SendCardData reads, with
/// the purchase type converted to ProductType. The legacy listener receives the same values, with
/// the purchase type converted by ConvertGwToIq.
/// </summary>
internal  bool SendPaymentAsync(string first,string second,string third,PurchaseType purchaseType){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
return false;
}else{
if(this.CheckCallbacks()==false){
return false;
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> data=new  global::System.Collections.Generic.Dictionary<string,object>();
data.Add(StringTable3.gfm(461825445),first);
data.Add(StringTable3.gfm(461825456),second);
data.Add(StringTable3.gfm(461825483),third);
data.Add(StringTable3.gfm(461826619),RecordConverter.ToTransactionKind(purchaseType));
return this.controller.SetAmount(data);
}else{
return this.legacyListener.fvv(first,second,third,RecordConverter.ConvertGwToIq(purchaseType));
}
}
}
}
internal  void Cancel(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunAxOperation();
}else{
this.legacyListener.fwj();
}
}
}
}
/// <summary>
/// Builds a check-card request from loosely typed options. The mode may be absent, which gives
/// SWIPE_OR_INSERT. It may also be an emvswipeapi_pcwd.CheckCardMode converted by RecordConverter,
/// or one of nine fixed strings. A null, an unknown string or any other type answers INPUT_INVALID
/// and sends nothing.
/// </summary>
internal  void SendCheckCardMapAsync(global::System.Collections.Generic.Dictionary<string,object> options){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
valsavel_universal.CheckCardMode mode=valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
if(options.ContainsKey(StringTable3.gfm(461825158))==true){
object modeValue=TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825158));
if(modeValue==null){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
// Comparing with GetType() accepts only that exact enum type. A boxed
// valsavel_universal.CheckCardMode or an int falls to the string test and then to INPUT_INVALID.
if(modeValue.GetType()==typeof(emvswipeapi_pcwd.CheckCardMode)){
try{
mode=RecordConverter.ToEmvCheckCardMode((emvswipeapi_pcwd.CheckCardMode)modeValue);
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}else{
if(modeValue.GetType()==typeof(string)){
// string.Equals is ordinal and case-sensitive here, so a mode string must match exactly, including
// case.
if(((string)modeValue).Equals(StringTable3.gfm(461771533))){
mode=valsavel_universal.CheckCardMode.SWIPE;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771545))){
mode=valsavel_universal.CheckCardMode.INSERT;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771556))){
mode=valsavel_universal.CheckCardMode.TAP;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771570))){
mode=valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771591))){
mode=valsavel_universal.CheckCardMode.SWIPE_OR_TAP;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771607))){
mode=valsavel_universal.CheckCardMode.INSERT_OR_TAP;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771622))){
mode=valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771647))){
mode=valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY;
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771408))){
mode=valsavel_universal.CheckCardMode.QR_CODE;
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}
}
}
}
}
}
}
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}else{
mode=valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
}
string timeout;
string fieldA;
string fieldB;
string fieldC;
string fieldD;
string fieldE;
string fieldF;
// All seven values are cast to string inside one try. A non-string value under any of these keys
// rejects the whole request with INPUT_INVALID.
try{
timeout=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825178));
fieldA=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825203));
fieldB=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825213));
fieldC=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825234));
fieldD=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825250));
fieldE=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825265));
fieldF=(string)TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825445));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
// Net effect: when fieldB is present, timeout must be present too, or the request answers
// INPUT_INVALID.
if(fieldB!=null){
if(timeout==null||fieldB==null){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
int timeoutValue;
try{
// Convert.ToInt32 returns 0 for a null string, so an absent timeout passes as 0. Text that is not
// a whole number, or that does not fit in Int32, throws and is answered with INPUT_INVALID.
timeoutValue=global::System.Convert.ToInt32(timeout);
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
// The accepted range is 0 to 65535 inclusive: "30" passes, while "-1" and "70000" answer
// INPUT_OUT_OF_RANGE.
if(timeoutValue<0||timeoutValue>65535){
this.SendGoTextAsync(ResponseSet.INPUT_OUT_OF_RANGE,string.Empty);
return;
}
if(DeviceManager.controllerActive==true){
// The controller request carries the converted mode and only the fields that were present. timeout
// is still the original string, not the parsed timeoutValue.
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825158),mode);
if(timeout!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825178),(object)timeout);
}
if(fieldA!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825203),(object)fieldA);
}
if(fieldB!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825213),(object)fieldB);
}
if(fieldC!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825234),(object)fieldC);
}
if(fieldD!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825250),(object)fieldD);
}
if(fieldE!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825265),(object)fieldE);
}
if(fieldF!=null){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825445),(object)fieldF);
}
// This extra key is copied with its value unchanged and unchecked, whatever its type.
if(options.ContainsKey(StringTable3.gfm(461825038))==true){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825038),TextAndDictionaryExtensions.GetFormatValue(options,StringTable3.gfm(461825038)));
}
this.controller.LoadPageTable(request);
}else{
// The legacy request carries only timeout, fieldA and fieldB, and skips null or empty values. The
// mode and the other fields do not reach fwa.
global::System.Collections.Generic.Dictionary<string,string> legacyRequest=new  global::System.Collections.Generic.Dictionary<string,string>();
// An exception from Add is swallowed, so fwa still runs with whatever entries were added before
// it.
try{
if(timeout!=null&&timeout!=string.Empty){
legacyRequest.Add(StringTable3.gfm(461825178),timeout);
}
if(fieldA!=null&&fieldA!=string.Empty){
legacyRequest.Add(StringTable3.gfm(461825203),fieldA);
}
if(fieldB!=null&&fieldB!=string.Empty){
legacyRequest.Add(StringTable3.gfm(461825213),fieldB);
}
}catch(global::System.Exception){
}
this.legacyListener.fwa(legacyRequest);
}
}
}
}
internal  void Close(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunFirmwareOperation();
}else{
this.legacyListener.fwl();
}
}
}
}
/// <summary>
/// The controller receives the two strings as a two-key dictionary through RunEjOperation. The
/// Dictionary&lt;string,object&gt; SendPairMapAsync below accepts that dictionary form directly.
/// </summary>
internal  void SendPairAsync(string first,string second){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461799155),(object)first);
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461799494),(object)second);
this.controller.RunEjOperation(request);
}else{
this.legacyListener.fvv(first,second);
}
}
}
}
internal  void SendPairMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunEjOperation(data);
}else{
// These casts are outside any try, so a non-string value makes the cast throw to the caller
// instead of answering INPUT_INVALID.
string first=(string)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461799155));
string second=(string)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461799494));
this.legacyListener.fvv(first,second);
}
}
}
}
/// <summary>
/// Wraps the text under the same key that SendEmvMapAsync forwards, so both methods reach
/// RunBbOperation in the same shape. On the legacy side both end in fwj(text).
/// </summary>
internal  void SendTextAsyncK(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825025),(object)text);
this.controller.RunBbOperation(request);
}else{
this.legacyListener.fwj(text);
}
}
}
}
/// <summary>
/// Copies only known keys into a fresh request, so other entries in data never reach the
/// controller. Three encryption settings and the working key type are converted to the controller's
/// types by casts inside the try, so a wrong type answers INPUT_INVALID. RunBbOperation is inside
/// the same try, so an exception it throws is reported the same way.
/// </summary>
internal  void SendEmvMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
try{
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
if(data.ContainsKey(StringTable3.gfm(461825025))==true){
request.Add(StringTable3.gfm(461825025),data[StringTable3.gfm(461825025)]);
}
if(data.ContainsKey(StringTable3.gfm(461800437))==true){
request.Add(StringTable3.gfm(461800437),data[StringTable3.gfm(461800437)]);
}
if(data.ContainsKey(StringTable3.gfm(461821988))==true){
request.Add(StringTable3.gfm(461821988),RecordConverter.ToEncryptionMethod((CryptoMode)data[StringTable3.gfm(461821988)]));
}
if(data.ContainsKey(StringTable3.gfm(461822013))==true){
request.Add(StringTable3.gfm(461822013),RecordConverter.ToEncryptionKeySource((KeyExchangeMode)data[StringTable3.gfm(461822013)]));
}
if(data.ContainsKey(StringTable3.gfm(461822043))==true){
request.Add(StringTable3.gfm(461822043),RecordConverter.ToEncryptionPaddingMethod((PaddingScheme)data[StringTable3.gfm(461822043)]));
}
if(data.ContainsKey(StringTable3.gfm(461799093))==true){
request.Add(StringTable3.gfm(461799093),data[StringTable3.gfm(461799093)]);
}
if(data.ContainsKey(StringTable3.gfm(461825213))==true){
request.Add(StringTable3.gfm(461825213),data[StringTable3.gfm(461825213)]);
}
if(data.ContainsKey(StringTable3.gfm(461822069))==true){
request.Add(StringTable3.gfm(461822069),RecordConverter.ConvertKeyTypeSelector((WorkingKeyType)data[StringTable3.gfm(461822069)]));
}
if(data.ContainsKey(StringTable3.gfm(461799135))==true){
request.Add(StringTable3.gfm(461799135),data[StringTable3.gfm(461799135)]);
}
this.controller.RunBbOperation(request);
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
}
}else{
// The legacy backend takes only the text entry, which must be a string. A missing key or a value
// of another type answers INPUT_INVALID.
if(data.ContainsKey(StringTable3.gfm(461825025))==true){
object value=TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825025));
if((value)is string){
this.legacyListener.fwj((string)value);
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
}
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
}
}
}
}
}
/// <summary>
/// For the controller, START and START_WITH_FORCE_ONLINE map to the matching valsavel_universal
/// option, and the check-card mode is always INSERT whatever the caller wants. The legacy listener
/// receives the option converted by ConvertEmvOptionToHz.
/// </summary>
internal  void SendEmvOptionAsync(emvswipeapi_pcwd.EmvOption option){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
switch(option){
case emvswipeapi_pcwd.EmvOption.START:
{
request.Add(StringTable3.gfm(461824356),valsavel_universal.EmvOption.START);
}break;
case emvswipeapi_pcwd.EmvOption.START_WITH_FORCE_ONLINE:
{
request.Add(StringTable3.gfm(461824356),valsavel_universal.EmvOption.START_WITH_FORCE_ONLINE);
}break;
default:
{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
}break;
}
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.INSERT);
this.controller.StartEmv(request);
}else{
this.legacyListener.fvv(RecordConverter.ConvertEmvOptionToHz(option));
}
}
}
}
/// <summary>
/// Validates and translates an EMV start request. The option and the check-card mode are parsed
/// first, and any rejection raises INPUT_INVALID and returns before either backend is called. The
/// controller gets a new dictionary with the converted option and mode plus each recognized key
/// that data contains. The legacy listener gets a string-only dictionary built afterwards.
/// </summary>
internal  void SendEmvConfigAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
if(data.ContainsKey(StringTable3.gfm(461824356))==true){
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).GetType()==typeof(string)){
// An empty string counts as START, just like the START string. The other fixed string selects
// START_WITH_FORCE_ONLINE, and any other text is invalid.
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)string.Empty)||TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)StringTable3.gfm(461824372))){
request.Add(StringTable3.gfm(461824356),valsavel_universal.EmvOption.START);
}else{
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)StringTable3.gfm(461824128))){
request.Add(StringTable3.gfm(461824356),valsavel_universal.EmvOption.START_WITH_FORCE_ONLINE);
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}else{
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).GetType()==typeof(emvswipeapi_pcwd.EmvOption)){
request.Add(StringTable3.gfm(461824356),RecordConverter.ToUniversalEmvOption((emvswipeapi_pcwd.EmvOption)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356))));
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}else{
// With no option key, the option is START.
request.Add(StringTable3.gfm(461824356),valsavel_universal.EmvOption.START);
}
// Uses the same mode rules as SendCheckCardMapAsync: the exact enum type, one of nine
// case-sensitive strings, or INPUT_INVALID for null and anything else.
if(data.ContainsKey(StringTable3.gfm(461825158))==true){
object modeValue=TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825158));
if(modeValue==null){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
if(modeValue.GetType()==typeof(emvswipeapi_pcwd.CheckCardMode)){
try{
request.Add(StringTable3.gfm(461825158),RecordConverter.ToEmvCheckCardMode((emvswipeapi_pcwd.CheckCardMode)modeValue));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}else{
if(modeValue.GetType()==typeof(string)){
if(((string)modeValue).Equals(StringTable3.gfm(461771533))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.SWIPE);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771545))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.INSERT);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771556))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.TAP);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771570))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.SWIPE_OR_INSERT);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771591))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.SWIPE_OR_TAP);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771607))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.INSERT_OR_TAP);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771622))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771647))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY);
}else{
if(((string)modeValue).Equals(StringTable3.gfm(461771408))){
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.QR_CODE);
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}
}
}
}
}
}
}
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}else{
// With no mode key, the mode is SWIPE_OR_INSERT, the same default as SendCheckCardMapAsync.
request.Add(StringTable3.gfm(461825158),valsavel_universal.CheckCardMode.SWIPE_OR_INSERT);
}
// From here on, keys are copied only when present, with values unchanged, into the fresh request.
if(data.ContainsKey(StringTable3.gfm(461825178))==true){
request.Add(StringTable3.gfm(461825178),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825178)));
}
if(data.ContainsKey(StringTable3.gfm(461824180))==true){
request.Add(StringTable3.gfm(461824180),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824180)));
}
if(data.ContainsKey(StringTable3.gfm(461824206))==true){
request.Add(StringTable3.gfm(461824206),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824206)));
}
if(data.ContainsKey(StringTable3.gfm(461824239))==true){
request.Add(StringTable3.gfm(461824239),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824239)));
}
if(data.ContainsKey(StringTable3.gfm(461824000))==true){
request.Add(StringTable3.gfm(461824000),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824000)));
}
if(data.ContainsKey(StringTable3.gfm(461824029))==true){
request.Add(StringTable3.gfm(461824029),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824029)));
}
if(data.ContainsKey(ResourceStrings.Text77)==true){
request.Add(ResourceStrings.Text77,TextAndDictionaryExtensions.GetFormatValue(data,ResourceStrings.Text77));
}
if(data.ContainsKey(ResourceStrings.Text78)==true){
request.Add(ResourceStrings.Text78,TextAndDictionaryExtensions.GetFormatValue(data,ResourceStrings.Text78));
}
if(data.ContainsKey(StringTable3.gfm(461825203))==true){
request.Add(StringTable3.gfm(461825203),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825203)));
}
if(data.ContainsKey(StringTable3.gfm(461825213))==true){
request.Add(StringTable3.gfm(461825213),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825213)));
}
if(data.ContainsKey(StringTable3.gfm(461825234))==true){
request.Add(StringTable3.gfm(461825234),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825234)));
}
if(data.ContainsKey(StringTable3.gfm(461825250))==true){
request.Add(StringTable3.gfm(461825250),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825250)));
}
if(data.ContainsKey(StringTable3.gfm(461825265))==true){
request.Add(StringTable3.gfm(461825265),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825265)));
}
if(data.ContainsKey(StringTable3.gfm(461825445))==true){
request.Add(StringTable3.gfm(461825445),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825445)));
}
if(data.ContainsKey(StringTable3.gfm(461825456))==true){
request.Add(StringTable3.gfm(461825456),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825456)));
}
if(data.ContainsKey(StringTable3.gfm(461825483))==true){
request.Add(StringTable3.gfm(461825483),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825483)));
}
// The tag list must be an EmvTagCode array. It is converted for the controller, and any other type
// rejects the request.
if(data.ContainsKey(StringTable3.gfm(461826671))==true){
object tags=TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461826671));
if((tags)is EmvTagCode[]){
request.Add(StringTable3.gfm(461826671),RecordConverter.ConvertEmvTagsToLegacy((EmvTagCode[])tags));
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
// The purchase type is converted to ProductType in the new request only. Unlike SendCardData, this
// leaves data itself unchanged.
if(data.ContainsKey(StringTable3.gfm(461826619))==true){
PurchaseType purchaseType;
try{
purchaseType=(PurchaseType)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461826619));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
ProductType productType=RecordConverter.ToTransactionKind(purchaseType);
request.Add(StringTable3.gfm(461826619),productType);
}
if(data.ContainsKey(StringTable3.gfm(461824059))==true){
request.Add(StringTable3.gfm(461824059),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824059)));
}
if(data.ContainsKey(StringTable3.gfm(461824072))==true){
request.Add(StringTable3.gfm(461824072),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824072)));
}
if(data.ContainsKey(StringTable3.gfm(461796447))==true){
request.Add(StringTable3.gfm(461796447),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461796447)));
}
if(data.ContainsKey(StringTable3.gfm(461797273))==true){
request.Add(StringTable3.gfm(461797273),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461797273)));
}
if(data.ContainsKey(StringTable3.gfm(461797331))==true){
request.Add(StringTable3.gfm(461797331),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461797331)));
}
if(data.ContainsKey(UiText.LookupText119)==true){
request.Add(UiText.LookupText119,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText119));
}
if(data.ContainsKey(StringTable3.gfm(461824988))==true){
request.Add(StringTable3.gfm(461824988),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824988)));
}
if(data.ContainsKey(StringTable3.gfm(461825038))==true){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461825038),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461825038)));
}
if(data.ContainsKey(StringTable3.gfm(461824952))==true){
TextAndDictionaryExtensions.SetObjectValue(request,StringTable3.gfm(461824952),TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824952)));
}
if(data.ContainsKey(UiText.LookupText120)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText120,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText120));
}
if(data.ContainsKey(UiText.LookupText204)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText204,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText204));
}
if(data.ContainsKey(UiText.LookupText113)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText113,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText113));
}
if(data.ContainsKey(UiText.LookupText111)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText111,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText111));
}
if(data.ContainsKey(UiText.LookupText112)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText112,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText112));
}
if(data.ContainsKey(UiText.LookupText110)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText110,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText110));
}
if(data.ContainsKey(UiText.LookupText115)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText115,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText115));
}
if(data.ContainsKey(UiText.LookupText120)==true){
TextAndDictionaryExtensions.SetObjectValue(request,UiText.LookupText120,TextAndDictionaryExtensions.GetFormatValue(data,UiText.LookupText120));
}
this.controller.StartEmv(request);
}else{
// The legacy path also defaults to START and follows the same string and enum rules. It then turns
// the option back into one of the two fixed strings for the string-only dictionary.
emvswipeapi_pcwd.EmvOption option=emvswipeapi_pcwd.EmvOption.START;
if(data.ContainsKey(StringTable3.gfm(461824356))==true){
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).GetType()==typeof(string)){
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)string.Empty)||TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)StringTable3.gfm(461824372))){
option=emvswipeapi_pcwd.EmvOption.START;
}else{
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).Equals((object)StringTable3.gfm(461824128))){
option=emvswipeapi_pcwd.EmvOption.START_WITH_FORCE_ONLINE;
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}else{
if(TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356)).GetType()==typeof(emvswipeapi_pcwd.EmvOption)){
option=(emvswipeapi_pcwd.EmvOption)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461824356));
}else{
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
}
}
global::System.Collections.Generic.Dictionary<string,string> legacyRequest=new  global::System.Collections.Generic.Dictionary<string,string>();
// START writes the same string that is accepted as input for START, and START_WITH_FORCE_ONLINE
// writes the other one. Any other enum value adds no option entry.
switch(option){
case emvswipeapi_pcwd.EmvOption.START:
{
legacyRequest.Add(StringTable3.gfm(461824356),StringTable3.gfm(461824372));
}break;
case emvswipeapi_pcwd.EmvOption.START_WITH_FORCE_ONLINE:
{
legacyRequest.Add(StringTable3.gfm(461824356),StringTable3.gfm(461824128));
}break;
default:
break;
}
string valueA=string.Empty;
string valueB=string.Empty;
string valueC=string.Empty;
string valueD=string.Empty;
string valueE=string.Empty;
string valueF=string.Empty;
string valueG=string.Empty;
string valueH=string.Empty;
// Eight entries are copied by direct indexing and string casts inside one try. A non-string value
// stops the copying at that key but keeps the entries already added, and fwb still runs with that
// partial dictionary. For example, an int under the timeout key leaves only the option and the
// entry tested before it.
try{
if(data.ContainsKey(StringTable3.gfm(461824059))==true){
valueA=(string)data[StringTable3.gfm(461824059)];
legacyRequest.Add(StringTable3.gfm(461824059),valueA);
}
if(data.ContainsKey(StringTable3.gfm(461825178))==true){
valueB=(string)data[StringTable3.gfm(461825178)];
legacyRequest.Add(StringTable3.gfm(461825178),valueB);
}
if(data.ContainsKey(StringTable3.gfm(461824239))==true){
valueC=(string)data[StringTable3.gfm(461824239)];
legacyRequest.Add(StringTable3.gfm(461824239),valueC);
}
if(data.ContainsKey(StringTable3.gfm(461824206))==true){
valueD=(string)data[StringTable3.gfm(461824206)];
legacyRequest.Add(StringTable3.gfm(461824206),valueD);
}
if(data.ContainsKey(StringTable3.gfm(461824029))==true){
valueE=(string)data[StringTable3.gfm(461824029)];
legacyRequest.Add(StringTable3.gfm(461824029),valueE);
}
if(data.ContainsKey(StringTable3.gfm(461824000))==true){
valueF=(string)data[StringTable3.gfm(461824000)];
legacyRequest.Add(StringTable3.gfm(461824000),valueF);
}
if(data.ContainsKey(StringTable3.gfm(461825203))==true){
valueG=(string)data[StringTable3.gfm(461825203)];
legacyRequest.Add(StringTable3.gfm(461825203),valueG);
}
if(data.ContainsKey(StringTable3.gfm(461825213))==true){
valueH=(string)data[StringTable3.gfm(461825213)];
legacyRequest.Add(StringTable3.gfm(461825213),valueH);
}
}catch(global::System.Exception){
}
this.legacyListener.fwb(legacyRequest);
}
}
}
}
internal  void SendNamedCommandK(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunEbOperation();
}else{
this.legacyListener.fwm();
}
}
}
}
/// <summary>
/// Controller-only command. With the legacy backend it answers COMMAND_NOT_AVAILABLE.
/// </summary>
internal  void SendNamedCommandL(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunQcOperation();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// The same number goes to either backend: SendIntValue on the controller, or the int overload of
/// fvv on the legacy listener.
/// </summary>
internal  void SendIntAsyncB(int number){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendIntValue(number);
}else{
this.legacyListener.fvv(number);
}
}
}
}
internal  void SendIntAsyncC(int number){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SetDisplayOption(number);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandM(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunGlOperation();
}else{
this.legacyListener.fwo();
}
}
}
}
internal  void Disable(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.CancelOperation();
}else{
this.legacyListener.fwn();
}
}
}
}
internal  void SendTextLocalE(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunFmOperation(text);
}else{
this.legacyListener.fwk(text);
}
}
}
}
internal  void SendFlagCommand(bool flag){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendDisplayFlag(flag);
}else{
this.legacyListener.fwa(flag);
}
}
}
}
/// <summary>
/// This is the reverse of the controller-only commands. With controllerActive set it answers
/// COMMAND_NOT_AVAILABLE, and only the legacy listener accepts the flag.
/// </summary>
internal  void SendLegacyFlagCommand(bool flag){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}else{
this.legacyListener.fwb(flag);
}
}
}
}
internal  void SendTextLocalC(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunCrOperation(text);
}else{
this.legacyListener.fwl(text);
}
}
}
}
internal  void SendTextCommandC(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunPfOperation(text);
}else{
this.legacyListener.fwm(text);
}
}
}
}
/// <summary>
/// Legacy-only as well. The flag state is converted by ConvertFlagState before it reaches fvv.
/// </summary>
internal  void SendNzAsync(FlagState state){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}else{
this.legacyListener.fvv(RecordConverter.ConvertFlagState(state));
}
}
}
}
internal  void SendFlagAsyncI(bool flag){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendFinalConfirmResult(flag);
}else{
this.legacyListener.fwc(flag);
}
}
}
}
/// <summary>
/// On the legacy side only the flag is sent, through the same fwc call as SendFlagAsyncI. The text
/// reaches only the controller.
/// </summary>
internal  void SendFlagTextAsyncJ(bool flag,string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunSOperationWithText(flag,text);
}else{
this.legacyListener.fwc(flag);
}
}
}
}
internal  void Enable(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.EnableCardMode();
}else{
this.legacyListener.fwq();
}
}
}
}
internal  void Lock(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunFgOperation();
}else{
this.legacyListener.fwr();
}
}
}
}
/// <summary>
/// The controller takes the text and the number as a two-key dictionary, with the number boxed as
/// int. The legacy listener takes them as two arguments.
/// </summary>
internal  void SendTextIntAsync(string text,int number){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.Dictionary<string,object> request=new  global::System.Collections.Generic.Dictionary<string,object>();
request.Add(StringTable3.gfm(461824286),text);
request.Add(StringTable3.gfm(461824299),number);
this.controller.RunRfOperation(request);
}else{
this.legacyListener.fvv(text,number);
}
}
}
}
internal  void SendTextLocalD(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}else{
this.legacyListener.fwn(text);
}
}
}
}
internal  void SendTextCommandD(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.StartPageWrite(text);
}else{
this.legacyListener.fwo(text);
}
}
}
}
/// <summary>
/// Unlike the other SendBeMapAsync overloads, which raise OnEvent on a new thread, this
/// Dictionary&lt;int,string[]&gt; overload sends the data to a backend.
/// </summary>
internal  void SendBeMapAsync(global::System.Collections.Generic.Dictionary<int,string[]> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.LoadPageTable(data);
}else{
this.legacyListener.fvv(data);
}
}
}
}
/// <summary>
/// Controller-only: data goes to RunWvOperation unchanged. SendMapAsyncB, C, D and F below have the
/// same shape with other controller calls.
/// </summary>
internal  void SendMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunWvOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendMapAsyncB(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendDictionaryPayload(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendMapAsyncC(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunEvOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandQ(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunBzOperation();
}else{
this.legacyListener.fws();
}
}
}
}
internal  void Clear(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunHhOperation();
}else{
this.legacyListener.fwt();
}
}
}
}
internal  void Flush(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.StartSwipeRequest();
}else{
this.legacyListener.fwv();
}
}
}
}
internal  void SendTextCommandE(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendTlvString(text);
}else{
this.legacyListener.fwr(text);
}
}
}
}
internal  void SendNamedCommand(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendPayload(text);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandB(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendHexTag(text);
}else{
this.legacyListener.fws(text);
}
}
}
}
internal  void SendNamedCommandC(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendTimedValue(text);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// This Dictionary&lt;string,string&gt; overload is controller-only and goes to RunEjOperation. The
/// Dictionary&lt;string,object&gt; SendEmvMapAsync above goes to RunBbOperation and also serves the
/// legacy side.
/// </summary>
internal  void SendEmvMapAsync(global::System.Collections.Generic.Dictionary<string,string> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunEjOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandD(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendPayloadWithCheck(text);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void Restart(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunCjOperation();
}else{
this.legacyListener.fww();
}
}
}
}
/// <summary>
/// If an AuthorizationMode is present, it is converted to VASTerminalMode and written back into the
/// caller's dictionary before data itself is passed on, so the caller sees the converted value
/// afterwards. A value of another type answers INPUT_INVALID.
/// </summary>
internal  void SendVasMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
if(data.ContainsKey(StringTable3.gfm(461822720))==true){
AuthorizationMode authorizationMode;
try{
authorizationMode=(AuthorizationMode)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461822720));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
valsavel_universal.VASTerminalMode terminalMode=RecordConverter.ToVasTerminalMode(authorizationMode);
TextAndDictionaryExtensions.SetObjectValue(data,StringTable3.gfm(461822720),terminalMode);
}
this.controller.RunPkOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendMapAsyncD(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendCashbackData(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// Converts a ReadMode entry in place, like SendVasMapAsync, but without a try. A value of another
/// type makes the cast throw to the caller rather than answering INPUT_INVALID.
/// </summary>
internal  void SendMapAsyncE(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
if(data.ContainsKey(StringTable3.gfm(461822797))==true){
TextAndDictionaryExtensions.SetObjectValue(data,StringTable3.gfm(461822797),RecordConverter.ToReadNdefRecord((ReadMode)TextAndDictionaryExtensions.GetFormatValue(data,StringTable3.gfm(461822797))));
}
this.controller.RunMOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandU(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendCompleteRequest();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void Resume2(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendSkipRequest();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void Activate(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendFinishRequest();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendMapAsyncF(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunNwOperation(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void Deactivate(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunGpOperation();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendLedMapAsync(global::System.Collections.Generic.Dictionary<string,object> data){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
// The loop runs over a sorted copy of the keys rather than over data.Keys, so the writes to data
// below cannot affect it. Sorting with the default string comparer also fixes the order: keys B
// then A are handled as A then B.
global::System.Collections.Generic.List<string> keys=global::System.Linq.Enumerable.ToList<string>(data.Keys);
keys.Sort();
global::System.Collections.Generic.IEnumerator<string> enumerator=((global::System.Collections.Generic.IEnumerable<string>)keys).GetEnumerator();
while(enumerator.MoveNext()){
string key=enumerator.Current;
if(key.StartsWith(StringTable3.gfm(461822654))){
// Entries whose key has the prefix must hold a Dictionary<string,object>. This cast has no try, so
// another type throws to the caller.
global::System.Collections.Generic.Dictionary<string,object> ledOptions=(global::System.Collections.Generic.Dictionary<string,object>)TextAndDictionaryExtensions.GetFormatValue(data,key);
if(ledOptions.ContainsKey(StringTable3.gfm(461822671))==true){
LedMode mode;
// A mode that fails to cast answers INPUT_INVALID and returns without sending. Entries earlier in
// sorted order have already been converted and stay converted.
try{
mode=(LedMode)TextAndDictionaryExtensions.GetFormatValue(ledOptions,StringTable3.gfm(461822671));
}catch(global::System.Exception){
this.SendGoTextAsync(ResponseSet.INPUT_INVALID,string.Empty);
return;
}
valsavel_universal.LEDMode ledMode=RecordConverter.ToLedMode(mode);
TextAndDictionaryExtensions.SetObjectValue(ledOptions,StringTable3.gfm(461822671),ledMode);
TextAndDictionaryExtensions.SetObjectValue(data,key,ledOptions);
}
}
}
this.controller.SendPageRecords(data);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
internal  void SendNamedCommandE(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.SendStringValue(text);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// The legacy backend always gives false. With the controller, the answer comes from
/// HasPendingKeyword.
/// </summary>
internal  bool IsSessionActive(){
return DeviceManager.controllerActive==true&&this.controller.HasPendingKeyword();
}
/// <summary>
/// Skips the state and callback checks. It acts only while controllerActive is set and otherwise
/// does nothing, with no error event.
/// </summary>
internal  void SendNamedCommandY(){
if(DeviceManager.controllerActive==true){
this.controller.ClearPendingInput();
}
}
/// <summary>
/// Parses the text as TLV and looks up the command node. Five command values are dropped without
/// sending anything. Five others have their fields pulled out and passed to a dedicated controller
/// operation through the Forward helpers. Anything else, including an empty command, sends the text
/// on whole through SendMessageText. The legacy backend answers COMMAND_NOT_AVAILABLE.
/// </summary>
internal  void ParseAndRoute(string text){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
global::System.Collections.Generic.List<TlvNode> nodes=TlvReader.ParseNodes(text);
string command=TlvReader.FindNodeSorted(nodes,TagTable.ebw).Value;
if(RecordConverter.HasText(command)==true){
// Comparisons ignore case, so a command in any casing matches.
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey05)){
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey07)){
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey09)){
string first=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epk).Value);
string second=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epl).Value);
this.ForwardPair(first,second);
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey11)){
string value=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epk).Value);
this.ForwardText(value);
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey13)){
string first=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epk).Value);
string second=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epj).Value);
string third=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epn).Value);
// The triple takes the epk, epj and epn values in that order. Three of the forwarded commands
// start from epk, while ResourceKey17 starts from epl.
this.ForwardTriple(first,second,third);
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey15)){
string first=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epk).Value);
string second=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epo).Value);
this.ForwardPairB(first,second);
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey17)){
string first=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epl).Value);
string second=RecordConverter.NullToEmpty(TlvReader.FindNodeSorted(nodes,TagTable.epj).Value);
this.ForwardPairC(first,second);
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey19)){
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey21)){
return;
}else{
if(TextAndDictionaryExtensions.EqualsIgnoreCase(command,ResourceKeys.ResourceKey23)){
return;
}
}
}
}
}
}
}
}
}
}
}
// Reached when no command text was found or when it matched none of the listed values. The
// original text is sent, not the parsed nodes.
this.controller.SendMessageText(text);
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// Controller-only: with the legacy backend it answers COMMAND_NOT_AVAILABLE.
/// </summary>
internal  void Dispose(){
if(this.GetState()==LegacyCardState.NONE){
this.SendGoTextAsync(ResponseSet.NOT_CONNECTED,string.Empty);
}else{
if(this.CheckCallbacks()==false){
}else{
if(DeviceManager.controllerActive==true){
this.controller.RunQoOperation();
}else{
this.SendGoTextAsync(ResponseSet.COMMAND_NOT_AVAILABLE,string.Empty);
}
}
}
}
/// <summary>
/// Each Forward helper passes the fields that ParseAndRoute extracted straight to one controller
/// operation. They make no state checks of their own, since ParseAndRoute has already made them.
/// </summary>
private  void ForwardPair(string first,string second){
this.controller.RunOvOperation(first,second);
}
private  void ForwardText(string value){
this.controller.RunFbOperation(value);
}
private  void ForwardTriple(string first,string second,string third){
this.controller.RunQzOperation(first,second,third);
}
private  void ForwardPairB(string first,string second){
this.controller.RunHqOperation(first,second);
}
private  void ForwardPairC(string first,string second){
this.controller.RunTgOperation(first,second);
}
[global::System.Serializable()] private sealed partial class  AsyncDelegateCache
{
/// <summary>
/// Static delegate cache, filled on the first SendEmTextAsync call. Instance is the object the
/// cached delegate is bound to.
/// </summary>
public static global::System.Threading.ThreadStart cachedStart=null;
public static readonly  AsyncDelegateCache Instance=new  AsyncDelegateCache();
// IReaderCallbacks has no (ErrorCode2, string) event, so the thread body raises nothing.
internal  void daa(){
}
}
private sealed partial class  SendDeviceCommandArgs
{
/// <summary>
/// Argument holder for SendSqTextAsync. The manager and the values are set in an object
/// initializer, and dbp, run as the thread body, raises OnEvent through the manager's current
/// readerCallbacks.
/// </summary>
public  EnvelopeState dbm;
public  string dbn;
public  DeviceManager dbo;
internal  void dbp(){
this.dbo.readerCallbacks.OnEvent(this.dbm,this.dbn);
}
}
private sealed partial class  OdDictCallArgs
{
/// <summary>
/// Argument holder for SendOdMapAsync. ddc raises OnEvent with the level and dictionary on the
/// thread it runs on.
/// </summary>
public  LegacyLevel dcz;
public  global::System.Collections.Generic.Dictionary<string,object> dda;
public  DeviceManager ddb;
internal  void ddc(){
this.ddb.readerCallbacks.OnEvent(this.dcz,this.dda);
}
}
private sealed partial class  AlIntCallArgs
{
/// <summary>
/// Argument holder for SendAlIntAsync. dfu raises OnEvent with the priority and number.
/// </summary>
public  LegacyPriority dfr;
public  int dfs;
public  DeviceManager dft;
internal  void dfu(){
this.dft.readerCallbacks.OnEvent(this.dfr,this.dfs);
}
}
private sealed partial class  BoolFlagArgs
{
/// <summary>
/// Argument holder for SendFlagAsyncF. dek passes the flag to OnProcess.
/// </summary>
public  bool dei;
public  DeviceManager dej;
internal  void dek(){
this.dej.readerCallbacks.OnProcess(this.dei);
}
}
private sealed partial class  BoolFlagArgsC
{
/// <summary>
/// Argument holder for SendFlagAsyncG. dhf passes the flag to OnComplete.
/// </summary>
public  bool dhd;
public  DeviceManager dhe;
internal  void dhf(){
this.dhe.readerCallbacks.OnComplete(this.dhd);
}
}
private sealed partial class  BoolStringArgsB
{
/// <summary>
/// Argument holder for SendFlagTextAsyncE. diq passes flag and text to OnError.
/// </summary>
public  bool din;
public  string dio;
public  DeviceManager dip;
internal  void diq(){
this.dip.readerCallbacks.OnError(this.din,this.dio);
}
}
}
