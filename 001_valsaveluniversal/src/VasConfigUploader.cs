/*
 * Builds a hex TLV payload from a configuration dictionary and sends it as a packet through the
 * terminal controller. While holding a shared lock, it checks readiness and then appends the
 * optional option, data and terminal-mode TLVs. After those it appends one template for each
 * merchant, up to 200 merchants. Any failed encoding, failed check or exception raises
 * InvalidInput and returns before anything is queued. On success it resets the retry count, stores
 * the packet as the controller's pending request and enqueues it.
 */
using System;
using System.Collections.Generic;
using System.Text;

sealed class VasConfigUploader : RequestHandlerBase
{
	internal VasConfigUploader (DeviceController controller, TerminalController terminal, DeviceSession session) : base (controller, terminal, session)
	{
	}
		
	internal  void BuildAndSendConfig (System.Collections.Generic.Dictionary<string , object > config)
	{
		// Serialises this whole build-and-queue sequence with any other code that locks
		// State.syncLock.
		lock (State.syncLock) {
			string encoded;
			string merchantData;

			// Both readiness checks return silently, without raising an error.
			if (!State.EnsureReady()) { return; }
			if (!State.IsReadyForCommand()) { return; }
			Lorbetix.ValsaVel.ClassicDesktop.VASMerchantConfig merchant;
			object value;
			// Accumulates hex text: each appended piece is a TLV produced by HexCodec.
			string payload = string.Empty;

			try {
				value = DictionaryHelper2.GetValue (config, StringTable3.GetString(461797203));
				if (value != null) {
					
					// A null from EncodeTlv means the value could not be encoded, so it is
					// reported as invalid input.
					String res = HexCodec.EncodeTlv(value, TagTable.VasOptionTag);
					if ( res != null )
						payload += res;
					else {
						Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
						return ;
					}
				}
					
				// Keeps the parsed data TLV so the terminal-mode check below can read its first
				// node; the data key must be read before the terminal mode for that check to run.
				System.Collections.Generic.List<TlvNode> nodes = null;
				value = DictionaryHelper2.GetValue (config, StringTable3.GetString(461797229));
				if (value != null) {
					string kid = HexCodec.EncodeTlv(value, TagTable.VasDataTag);
					if ( kid != null ) {
						payload += kid;
						nodes = TlvReader.ParseNodes (kid);
					} else {
						Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
						return ;
					}
				}
					
				value = DictionaryHelper2.GetValue(config, StringTable3.GetString(461822720));
				if (value != null) {
					String res = HexCodec.EncodeTlv (value, TagTable.TerminalModeTag);
					if ( res != null )
						payload += res;
					else {
						Session.RaiseError( ErrorCode4.InvalidInput, string.Empty );
						return ;
					}

					try{
						// If the value is not a VASTerminalMode, this cast throws and the catch
						// below reports InvalidInput.
						valsavel_universal.VASTerminalMode vasTerminalMode = (valsavel_universal.VASTerminalMode)value;

						// If the first data node's value, read as hex, is zero, DUAL, SINGLE and
						// PAYMENT modes are rejected. For example, a node value of "00" gives 0,
						// so DUAL fails.
						if ( nodes != null && nodes.Count > 0 && System.Convert.ToInt32( nodes[0].Value, 16 ) == 0 ) {
							if ( vasTerminalMode == valsavel_universal.VASTerminalMode.DUAL 
								|| vasTerminalMode == valsavel_universal.VASTerminalMode.SINGLE 
								|| vasTerminalMode == valsavel_universal.VASTerminalMode.PAYMENT  ) {

								Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461796998) );

								return ;
							}
						}
					} catch (Exception){ Session.RaiseError( ErrorCode4.InvalidInput, string.Empty );return ;}
				}
				value = DictionaryHelper2.GetValue (config, StringTable3.GetString(461797024));
				if (value != null)
				 {
					// A value of another type throws here and is caught by the outer handler;
					// merchants past the 200th are skipped without an error.
					System.Collections.Generic.List<Lorbetix.ValsaVel.ClassicDesktop.VASMerchantConfig> merchants = (System.Collections.Generic.List<Lorbetix.ValsaVel.ClassicDesktop.VASMerchantConfig>)value;
					for ( int i = 0; i < merchants.Count && i < 200; i++ ) {
						// Resets the per-merchant buffers so one merchant's TLVs never leak into
						// the next.
						encoded = string.Empty;
						merchantData = string.Empty;
						merchant = merchants[i];

						encoded = HexCodec.EncodeTlv( merchant.protocolMode, TagTable.ProtocolModeTag );
						if ( encoded != null )
							merchantData += encoded;
						else {
							Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461797055) );
							return ;
						}
						// A URL-mode merchant must have a url. This is checked before any url is
						// encoded.
						if ( merchant.protocolMode == Lorbetix.ValsaVel.ClassicDesktop.VASProtocolMode.URL ) {
                            if( merchant.url == null || merchant.url.Equals( string.Empty )) { Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461797076) ); return ; }
						}
                        // Every merchant needs a non-empty merchant ID; a missing one stops the
                        // whole upload.
                        if (merchant.merchantID != null && !merchant.merchantID.Equals(string.Empty)) {
							encoded = HexCodec.EncodeTlv( merchant.merchantID, TagTable.MerchantIdTag );
							if ( encoded != null )
								merchantData += encoded;
							else {
								Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461797098) );
								return ;
							}
						} else {
							Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461796865) );
							return ;
						}
						// The merchant index is 1-based, so the merchant at list position 0 is
						// sent as index 1.
						encoded = HexCodec.EncodeTlv( (i + 1), TagTable.MerchantIndexTag );
						if ( encoded != null )
							merchantData += encoded;
						else {
							Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461796888) );
							return ;
						}
						// A URL is optional except in URL protocol mode, where it was already
						// required above.
						if ( merchant.url != null && !merchant.url.Equals( string.Empty ) ) {
							encoded = HexCodec.EncodeTlv( merchant.url, TagTable.UrlTag );
							if ( encoded != null )
								merchantData += encoded;
							else {
								Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461796908) );
								return ;
							}
						}
						if ( merchant.filter != null && !merchant.filter.Equals( string.Empty ) ) {
							encoded = HexCodec.EncodeTlv( merchant.filter, TagTable.FilterTag );
							if ( encoded != null )
								merchantData += encoded;
							else {
								Session.RaiseError( ErrorCode4.InvalidInput, StringTable3.GetString(461796930) );
								return ;
							}
						}
						if ( !merchantData.Equals( string.Empty ) ) {
							// merchantData is hex with two characters per byte, so 40 characters
							// gives EncodeLength(20); the template tag and length wrap this
							// merchant's TLVs.
							payload += TagTable.MerchantConfigTemplateTag + HexCodec.EncodeLength( merchantData.Length / 2 ) + merchantData;
						}
					}
				 }
			} catch (Exception ) {
				Session.RaiseError (ErrorCode4.InvalidInput, string.Empty);
				return;
			}
				
			// Resets the retry count for the new request before it is created.
			TerminalController.retryCount = 0;
			// The hex payload is converted to bytes; the packet is kept on the controller as the
			// pending request as well as being queued.
			TerminalController.pendingRequest = new Packet (ConstantTable.Blob461785492, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes (payload));
			Queue.Enqueue(TerminalController.pendingRequest);
		}	
	}
}
