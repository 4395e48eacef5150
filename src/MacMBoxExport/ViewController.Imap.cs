/*
 * Helper members of the main view controller for an email export workflow: modal warning alerts,
 * IMAP folder creation and a reconnect prompt, per-message CSV row and file-name builders, an
 * encrypted line-based config file, and lookup of a local mail profile folder. CreateIMAPFolder
 * and IMAPAppendAlert share the imapClient field and the stored host, port and credentials.
 * IMAPAppendAlert reports the user's choice through IMAPAppendAlertReturnFlag and SkipFile. The
 * config helpers write and read lines encrypted with Security and Constants.SECURITY_KEY, and
 * CheckProductType and the license segue handler use the stored PType entry to switch the
 * activation button and window title. Most methods catch their own exceptions, log them with a
 * short code and return a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;
using AppKit;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf.Interactive;
using MacMBoxExport;
using System.Threading;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Splits on '/' and keeps empty entries, so "/a/b" gives "", "a" and "b", and a trailing
		/// slash adds a final empty element; a null input is logged and null is returned.
		/// </summary>
		public string[] getSubDirInfo(string dir)
        {
			try
			{
			   string[] split ;
			   char[] charseparators = new char[] { '/' };
			   split = dir.Split(charseparators , StringSplitOptions.None);
			   return split;
			}
			catch(Exception e)
			{
			    	string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.GSDI01" );
			}
			return null ;
		}
		
		/// <summary>
		/// Shows a blocking warning that an mbox file could not be written; a failure while showing
		/// the alert is only logged.
		/// </summary>
		public void MboxErrorAlert()
		{
			try
			{
				NSAlert alert = new NSAlert () {
	           			AlertStyle = NSAlertStyle.Warning,
	            		    Icon = NSImage.ImageNamed (NSImageName.Caution),
	        		    MessageText = "Error in creating mbox file."
		    		};
		      alert.RunModal();
			}
			catch(Exception e)
			{
			    	string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.MEA01" );
			}
		}
		/// <summary>
		/// Ensures every level of an IMAP folder path exists on the server, creating parents before
		/// children. Returns 0 when all levels exist or were created, 1 when creating an
		/// intermediate level fails, and 2 when creating the last level fails or anything else
		/// throws.
		/// </summary>
		private int CreateIMAPFolder(string dir, ImapClient imapClient)
		{
			int pos = 0;
		
			
			string dirToCreate = dir;
			string incTillNow = "";
			 try
			 {
			 	
			 	// Example with delimiter '/' and dir "A/B/C": the first pass ensures "A" and
			 	// leaves "B/C", the second ensures "A/B" and leaves "C", and the third finds no
			 	// delimiter, ensures "A/B/C" and breaks.
			 	while (pos != -1)
			 	{
			 		pos = dirToCreate.IndexOf(imapDelimeter);
			 		if (pos != -1)
			 		{
			 			string str1 = dirToCreate.Substring(0, pos);
			 			// incTillNow accumulates the path from the root joined with the delimiter,
			 			// so each ExistFolder and CreateFolder call gets the whole path up to this
			 			// level rather than the bare segment.
			 			if (incTillNow.Length > 0)
			 			{
			 				incTillNow = incTillNow + imapDelimeter + str1;
			 			}
			 			else
			 			{
			 				incTillNow = str1;
			 			}
			 			
			 			if (!imapClient.ExistFolder(incTillNow))
			 			{
							try
							{
			 					imapClient.CreateFolder(incTillNow);
			 				}
			 				catch(Exception e)
			 				{
								string message = string.Format("{0} exception caught", e);
              					Log.WriteErrorLog(" "+message+" in VC.FTBP01" );
              					return 1;			 				
			 				}
			 			}
			 			
			 			// Drops the handled segment plus one character for the delimiter, so the
			 			// next IndexOf finds the following level.
			 			dirToCreate = dirToCreate.Remove(0, pos + 1);
			 		}//end of pos if 
			 		else
			 		{
			 			// The remainder holds no delimiter, so it is the last level; whether it
			 			// already exists or is created here, the loop is left through break.
			 			if (incTillNow.Length > 0)
			 			{
			 				incTillNow = incTillNow + imapDelimeter + dirToCreate;
			 			}
			 			else
			 			{
			 				incTillNow = dirToCreate;
			 			}
			 			
			 			if (!imapClient.ExistFolder(incTillNow))
			 			{
			 			 try
			 			 {
			 				imapClient.CreateFolder(incTillNow);
			 				break;
			 			 }
			 			catch(Exception e)
			 			{
								string message = string.Format("{0} exception caught", e);
              					Log.WriteErrorLog(" "+message+" in VC.FTBP02" );
              					return 2;			 				
			 			}
			 			}
			 			else
			 			{
			 				break;
			 			}
			 			
			 			
			 		}
			 	}
			 }
			 catch(Exception e)
       		 {
            	    string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.CIF03" );
					return 2;	              
             	    
           		 } 
			return 0;
		}
		
		/// <summary>
		/// Asks whether to abort, retry or ignore after a failed message save and reports the
		/// answer through IMAPAppendAlertReturnFlag and SkipFile. The buttons map to
		/// NSAlertButtonReturn First, Second and Third in the order they are added.
		/// </summary>
		public void IMAPAppendAlert()
		{
			try
			{
			
			string strmsg = "Some problem encountered while saving the message, Connection lost. Try Again?";
				NSAlert alert= new NSAlert () {
	          			AlertStyle = NSAlertStyle.Warning,
	           			Icon = NSImage.ImageNamed (NSImageName.Caution),
					InformativeText = strmsg,
					MessageText = "Message Saving failed"
		    		};
		    		alert.AddButton("Abort");
		    		alert.AddButton("Retry");
		    		alert.AddButton("Ignore");
		    		
		      		nint answer=alert.RunModal();
		      		
		      		// Abort sets both SkipFile and a flag of 1.
		      		if(answer == (int)NSAlertButtonReturn.First)
		      		{
		      			SkipFile = true;
		      			IMAPAppendAlertReturnFlag = 1;
		      		}
		      		// Retry disposes the current client and builds a new one from IMAPHost,
		      		// IMAPPort, IMAPEmail and IMAPPass with a 40-second timeout. The flag becomes
		      		// 0 only after the new client is built, so a failed reconnect leaves it
		      		// unchanged. An unparsable IMAPPort instead reaches the outer catch, which
		      		// sets 0 after the old client has been disposed.
		      		if(answer == (int)NSAlertButtonReturn.Second)
		      	   {
		      		imapClient.Dispose();
		      		   		
						int portnum = int.Parse(IMAPPort);
			            try
			            {	
			               		imapClient = new ImapClient(IMAPHost, portnum, IMAPEmail, IMAPPass);
			           			imapClient.Timeout = 40000;
			          			imapClient.SecurityOptions = SecurityOptions.Auto;
			          			IMAPAppendAlertReturnFlag = 0;
			            }
			           	catch(Exception r1)
			           	{
			           		string message = string.Format("{0} exception caught", r1);
				            Log.WriteErrorLog(" "+message+" in VC.IAA01" );
				     	}
		      		    		
		      		}
		      		// Ignore sets the flag to 1 but leaves SkipFile untouched.
		      		if(answer == (int)NSAlertButtonReturn.Third)
		      	   {
		      		IMAPAppendAlertReturnFlag = 1;
		      	   }
				
			}
			catch (Exception r)
			{
				// Any other failure is logged and the flag is reset to 0.
				string message = string.Format("{0} exception caught", r);
				Log.WriteErrorLog(" "+message+" in VC.IAA02" );
				IMAPAppendAlertReturnFlag = 0;
			}
		}
		
		/// <summary>
		/// Shows a blocking warning about a wrong email address or password.
		/// </summary>
		public void IMAPLoginAlert()
		{
			try
			{
				NSAlert alert= new NSAlert () {
	          			AlertStyle = NSAlertStyle.Warning,
	           			Icon = NSImage.ImageNamed (NSImageName.Caution),
					InformativeText = "Email or password is wrong. Please enter valid IMAP Email Address or Password.",
					MessageText = "Authentication failed"
		    		};
		      		alert.RunModal();
			}
			catch(Exception e)
			{
			    	string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.ILA01" );
			}
		}
		
		/// <summary>
		/// Shows a blocking warning asking for a valid IMAP host address.
		/// </summary>
		public void IMAPTimeOutAlert()
		{
			try
			{
				NSAlert alert= new NSAlert () {
	          			AlertStyle = NSAlertStyle.Warning,
	           			Icon = NSImage.ImageNamed (NSImageName.Caution),
					InformativeText = "Please enter valid IMAP host address.",
					MessageText = "Authentication failed"
		    		};
		      		alert.RunModal();
			}
			catch(Exception e)
			{
			    	string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.ITOA01" );
			}
		}
		/// <summary>
		/// Shows a blocking warning to check the connection or the IMAP host address.
		/// </summary>
		public void IMAPAlert()
		{
			try
			{
				NSAlert alert= new NSAlert () {
	          			AlertStyle = NSAlertStyle.Warning,
	           			Icon = NSImage.ImageNamed (NSImageName.Caution),
					InformativeText = "Please check your internet connection or IMAP host address.",
					MessageText = "Authentication failed"
		    		};
		      		alert.RunModal();
			}
			catch(Exception e)
			{
			    	string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in VC.IA01" );
			}
		}
		/// <summary>
		/// Enables Back and disables Stop.
		/// </summary>
		public void EnableTab4BackButton()
		{
			BackButton.Enabled = true;
			StopButton.Enabled = false;
			
		}
		/// <summary>
		/// Builds one CSV row from a message: delivery time, subject, body, sender address, To, Cc,
		/// attachment names and, only when names were found, the folder the attachments were saved
		/// to. Each field is wrapped in double quotes and followed by a comma, including the last,
		/// so a row has 7 fields, or 8 with the folder column. A field whose read throws, for
		/// example on a null property, is written as an empty pair of quotes and the row continues.
		/// </summary>
		public string GetCSVStringFromEmail(MapiMessage mapiMessageObj, MailMessage mailMessageObj,string strFolderPath)
		{
			string strToRet = string.Empty;
       		try
       		{
       			char qAppender = '"';
         		char cAppender = ',';
         			//start of date 
						try
						{
							// The delivery time is written with DateTime's default ToString, so
							// its text follows the current culture.
							DateTime DateTime = mapiMessageObj.DeliveryTime;
							strToRet = strToRet+qAppender+DateTime+qAppender+cAppender;
         				}
         				catch
         				{
         					strToRet = strToRet+qAppender+qAppender+cAppender;
         				}
         			//End of date
         			//start of Subject
         			try
         			{
						// Double quotes are removed so they cannot end the quoted field; commas in
						// the subject stay inside the quotes.
						strToRet = strToRet+qAppender+mapiMessageObj.Subject.Replace("\"","")+qAppender+cAppender;
						
					}
					catch
					{
						strToRet = strToRet+qAppender+qAppender+cAppender;
					}
         			//End of Subject
         			//start of Body
         			try
         			{
						string strbody = mapiMessageObj.Body;
						strbody = strbody.Replace("\"","");
						// The body is cut after quotes are stripped; a 40000-character body keeps
						// only characters 0 to 32499.
						if(strbody.Length > 32500)
						{
							strbody	= strbody.Remove(32500);
						}
						strToRet = strToRet+qAppender+strbody+qAppender+cAppender;
					}
					catch
					{
						strToRet = strToRet+qAppender+qAppender+cAppender;
					}
         			//End of Body
         			//start of from
         			try
         			{
						string strFrom = mapiMessageObj.SenderEmailAddress;
						strFrom = strFrom.Replace("\"","");
						// Commas in sender, To and Cc become semicolons, so "a, b" is written as
						// "a; b".
						strFrom = strFrom.Replace(",",";");
						strToRet = strToRet+qAppender+strFrom+qAppender+cAppender;
						
					}
					catch
					{
						strToRet = strToRet+qAppender+qAppender+cAppender;
					}
         			//End of From
         			
         			//start of to
         			try
         			{
						string strTo = mapiMessageObj.DisplayTo;
						strTo = strTo.Replace("\"","");
						strTo = strTo.Replace(",",";");
						strToRet = strToRet+qAppender+strTo+qAppender+cAppender;
						
					}
					catch
					{
						strToRet = strToRet+qAppender+qAppender+cAppender;
					}
         			//End of To
         			
         			//start of cc
         			try
         			{
						string strcc = mapiMessageObj.DisplayCc;
						strcc = strcc.Replace("\"","");
						strcc = strcc.Replace(",",";");
						strToRet = strToRet+qAppender+strcc+qAppender+cAppender;
					}
					catch
					{
						strToRet = strToRet+qAppender+qAppender+cAppender;
					}
         			//End of cc
         			
         			//start of attachments
         			string strattach = string.Empty;
         			
         			try
         			{
         				// Each attachment's name comes from LongFileName, then DisplayName, then
         				// FileName; an attachment with none of these is neither listed nor saved.
         				foreach( MapiAttachment ma in (List<MapiAttachment>)mapiMessageObj.Attachments)
						{
							string strtosave = string.Empty;
							
							if( ma.LongFileName != null)
							{
								strtosave = ma.LongFileName;
							}
							else if(ma.DisplayName != null)
							{
								strtosave = ma.DisplayName;
							}
							else if(ma.FileName != null)
							{
								strtosave = ma.FileName;
							}
							
							if(strtosave.Length > 0)
							{
								// The CSV lists the name as given, each followed by "; ", while
								// the saved copy uses a trimmed version with the listed characters
								// replaced by '_'.
								strattach+=strtosave;
							    strattach+="; ";
							    
							    strtosave = strtosave.Trim();
		      					strtosave=strtosave.Replace(':', '_');
		      					strtosave=strtosave.Replace('*', '_');
		      					strtosave=strtosave.Replace('?', '_');
		      					strtosave=strtosave.Replace('>', '_');
		      					strtosave=strtosave.Replace('<', '_');
		      					strtosave=strtosave.Replace('|', '_');
		      					strtosave=strtosave.Replace('"', '_');
		      					strtosave=strtosave.Replace('\\', '_');
		      					strtosave=strtosave.Replace('/', '_');
		      					strtosave=strtosave.Replace('\t', '_');
		      					strtosave=strtosave.Replace('\n', '_');
							
								
								try
								{
									string savingpath = strFolderPath+"/"+strtosave;
									// A failed save is logged and the loop moves on; that
									// attachment's name still appears in the CSV.
									ma.Save(savingpath);
								}
								catch(Exception e)
								{
									string message = string.Format("{0} exception caught", e);
									Log.WriteErrorLog(" "+message+" in GetCSVStringFromEmail1 func" );
								}
		      				
							}
							
						}
						strToRet = strToRet+qAppender+strattach+qAppender+cAppender;
         			}
         			catch(Exception e)
         			{
         				// If enumerating attachments throws, an empty field is written, but names
         				// gathered before the failure remain in strattach, so the folder column
         				// below can still be added.
         				strToRet = strToRet+qAppender+qAppender+cAppender;
         				string message = string.Format("{0} exception caught", e);
						Log.WriteErrorLog(" "+message+" in GetCSVStringFromEmail2 func" );
         			}
         			
         			
         			try
         			{
         				// The folder column is added only when at least one name was gathered, so
         				// the column count varies between rows.
         				if(strattach.Length > 0)
         				strToRet = strToRet+qAppender+strFolderPath+qAppender+cAppender;
         			}
         			catch(Exception e)
         			{
         				string message = string.Format("{0} exception caught", e);
						Log.WriteErrorLog(" "+message+" in GetCSVStringFromEmail3 func" );
						
         			}
         			//End of attachments
         			
		}
		catch(Exception e)
		{
			string message = string.Format("{0} exception caught", e);
			Log.WriteErrorLog(" "+message+" in GetCSVStringFromEmail4 func" );
		}
		return strToRet;
	}
	
        /// <summary>
        /// Builds a base file name from subject, sender and delivery time in the layout chosen by
        /// SelectedNamingCon, 0 to 9; any other value returns an empty string. Date parts are
        /// unpadded, so layout 0 with subject "Re: Hi" on day 5 of month 3 gives "Re_ Hi_5-3-"
        /// followed by the year.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, MailMessage mailMessages, int iFileNo)
        {
    	    string strToReturn = string.Empty;
    	    string subject = string.Empty;
    	    string from = string.Empty;
    	    string day = string.Empty;
    	    string month = string.Empty;
    	    string year = string.Empty;
    	    string hour = string.Empty;
    	    string minute =string.Empty;
    	    string second = string.Empty;
    	   try
      	   { 
      	   	    //start of subject
            	if(mailMessages.Subject.ToString().Length > 0)
            	{
            		subject = mailMessages.Subject.ToString();
		      		subject = subject.Trim();
		      		subject=subject.Replace(':', '_');
		      		subject=subject.Replace('*', '_');
		      		subject=subject.Replace('?', '_');
		      		subject=subject.Replace('>', '_');
		      		subject=subject.Replace('<', '_');
		      		subject=subject.Replace('|', '_');
		      		subject=subject.Replace('"', '_');
		      		subject=subject.Replace('\\', '_');
		      		subject=subject.Replace('/', '_');
		      		subject=subject.Replace('\t', '_');
		      		subject=subject.Replace('\n', '_');
            	}
            	//End of subject
      	   }
      	catch(Exception e){
      		string message = string.Format("{0} exception caught", e);
			Log.WriteErrorLog(" "+message+" in GetSavingName01 func" );
      		}
      		try{
            	//start of from
            	if(mailMessages.From.ToString().Length > 0)
            	{
            		from = mailMessages.From.ToString();
            		
            		from.Trim();
		      		from=from.Replace(':', '_');
		      		from=from.Replace('*', '_');
		      		from=from.Replace('?', '_');
		      		from=from.Replace('>', '_');
		      		from=from.Replace('<', '_');
		      		from=from.Replace('|', '_');
		      		from=from.Replace('"', '_');
		      		from=from.Replace('\\', '_');
		      		from=from.Replace('/', '_');
		      		from=from.Replace('\t', '_');
		      		from=from.Replace('\n', '_');
		      		
            	}
            	//End of From
      	   		}
      		catch(Exception e){
      			string message = string.Format("{0} exception caught", e);
			Log.WriteErrorLog(" "+message+" in GetSavingName02 func" );
      			}
       	    // Date parts come from the MAPI delivery time; if reading it throws, the catch takes
       	    // them from the MailMessage Date instead.
       	    try
            {
            //start of date 
				day = mapiMessage.DeliveryTime.Day.ToString();
				month = mapiMessage.DeliveryTime.Month.ToString();
				year = mapiMessage.DeliveryTime.Year.ToString();
				hour = mapiMessage.DeliveryTime.Hour.ToString();
				minute = mapiMessage.DeliveryTime.Minute.ToString();
				second = mapiMessage.DeliveryTime.Second.ToString();	
         	//End of date
      	   }
      	catch(Exception e){
      		string message = string.Format("{0} exception caught", e);
      			day = mailMessages.Date.Day.ToString();
				month = mailMessages.Date.Month.ToString();
				year = mailMessages.Date.Year.ToString();
				hour = mailMessages.Date.Hour.ToString();
				minute = mailMessages.Date.Minute.ToString();
				second = mailMessages.Date.Second.ToString();
			Log.WriteErrorLog(" "+message+" in GetSavingName03 func" );
      		}
      		
            if( SelectedNamingCon == 0)
            {
            	strToReturn = subject+"_"+day+"-"+month+"-"+year;          	
            }
            else if( SelectedNamingCon == 1)
            {
            	strToReturn = from+"_"+subject+"_"+year+"-"+month+"-"+day;          	
            }
            else if( SelectedNamingCon == 2)
            {
            	strToReturn = from+"_"+subject+"_"+day+"-"+month+"-"+year;          	
            }
            else if( SelectedNamingCon == 3)
            {
            	strToReturn = day+"-"+month+"-"+year+"_"+from+"_"+subject;          	
            }
            else if( SelectedNamingCon == 4)
            {
            	strToReturn = year+"-"+month+"-"+day+" "+hour+"_"+minute+"_"+second+"_"+from+"_"+subject;          	
            }
            else if( SelectedNamingCon == 5)
            {
            	// Hour and minute are joined without a separator and unpadded, so 9:05 yields
            	// "95".
            	strToReturn = year+"-"+month+"-"+day+"-"+hour+minute;          	
            }
            else if( SelectedNamingCon == 6)
            {
            	strToReturn = from+"_"+year+"-"+month+"-"+day+"-"+hour+minute;          	
            }
            else if( SelectedNamingCon == 7)
            {
            	strToReturn = month+"-"+day+"-"+year+"_"+subject+"_"+from;          	
            }
            else if( SelectedNamingCon == 8)
            {
            	strToReturn = year+"-"+month+"-"+day+"_"+from+"_"+subject;          	
            }
            else if( SelectedNamingCon == 9)
            {
            	// Layout 9 uses only the number passed in by the caller.
            	strToReturn = iFileNo.ToString();
            }
      
           return strToReturn;
       } 
       /// <summary>
       /// Creates the config folder when missing, then creates or truncates the named file and
       /// writes a single encrypted header line built from Constants.PRODUCTNAMEDIR; errors are
       /// only logged.
       /// </summary>
       public void CreateConfigFile(string strFileName)
       {
          try
          {
              if (!Directory.Exists(CONFIGFILEPATH))
              {
                  Directory.CreateDirectory(CONFIGFILEPATH);
              }
              FileStream fs = new FileStream(CONFIGFILEPATH + "/" + strFileName, FileMode.Create, FileAccess.ReadWrite);
              StreamWriter m_streamWriter = new StreamWriter(fs);
              string strInitialText = Security.Encrypt(Constants.PRODUCTNAMEDIR + " config File", Constants.SECURITY_KEY);
              m_streamWriter.WriteLine(strInitialText);
              m_streamWriter.Close();
              fs.Close();
          }
          catch (Exception e)
          {
		    	string message = string.Format("{0} exception caught", e);
              Log.WriteErrorLog(" "+message+" in CreateConfigFile func" );
          }
      	 }
           /// <summary>
           /// Appends one encrypted line to the file at CONFIGFILENAMEWITHPATH; FileMode.Append
           /// also creates the file when it is absent.
           /// </summary>
           public void AddEntryInToConfigFile(string strData)
           {
               try
               {
                   FileStream fs = new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Append, FileAccess.Write);
                   StreamWriter m_streamWriter = new StreamWriter(fs);
                   string strInitialText = Security.Encrypt(strData, Constants.SECURITY_KEY);
                   m_streamWriter.WriteLine(strInitialText);
                   m_streamWriter.Close();
                   fs.Close();
               }	
               catch (Exception e)
              {
				    string message = string.Format("{0} exception caught", e);
              		Log.WriteErrorLog(" "+message+" in AddEntryInToConfigFile func" );
              }
      		}
   		    /// <summary>
   		    /// Decrypts the named config file line by line and returns what follows the key in the
   		    /// first line containing strDataToRead; key "PType:" with line "PType:2" gives "2".
   		    /// Returns "" when no line matches, and "1" when the file is missing or reading fails,
   		    /// the latter after an error alert.
   		    /// </summary>
   		    public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
         	{
             string strReturnValue = "";

           try
            {
            string strIndexFullPath = CONFIGFILEPATH + "/" + strFileName;
            if (!File.Exists(strIndexFullPath))
            {
                return "1";
            }
            FileStream myFileStream = new FileStream(strIndexFullPath, FileMode.Open, FileAccess.Read);
            StreamReader myStreamReader = new StreamReader(myFileStream);

            string strReadData;
            string strEncryptedData;
            while ((strReadData = myStreamReader.ReadLine()) != null)
            {
                strEncryptedData = Security.Decrypt(strReadData, Constants.SECURITY_KEY);
                if (strEncryptedData.Contains(strDataToRead))
                {
                    // The value begins after the first key-length characters of the line, which
                    // lines up with the key when the line starts with it.
                    strReturnValue = strEncryptedData.Substring(strDataToRead.Length);
                    break;
                }
            }
      	   }
       	catch(Exception e)
       	{
       	  	string message = string.Format("{0} exception caught", e);
      		Log.WriteErrorLog(" "+message+" in RConfig" );
      		NSAlert alert = new NSAlert () {
            	AlertStyle = NSAlertStyle.Warning,
            	MessageText= "ErrorCode008: Error in reading product config file. ",
            	Icon = NSImage.ImageNamed (NSImageName.Caution)
				};
		    alert.RunModal();
       		strReturnValue = "1";
       	}
            return strReturnValue;
         }
       
     	/// <summary>
     	/// Returns 3 when the config file is missing, after an alert and revealing the activation
     	/// button; 1 or 2 from the first PType line whose value is exactly "1" or "2"; 0 when no
     	/// such line exists; and 1 when reading throws.
     	/// </summary>
     	public int CheckProductType()
     	{
      	 	int temp = 0;
      	   	try
       	  {
            if (!File.Exists(CONFIGFILENAMEWITHPATH))
            {
            	NSAlert alert = new NSAlert () {
            		AlertStyle = NSAlertStyle.Warning,
            		MessageText= "Product config file is missing. You have to re-activate your product.",
            		Icon = NSImage.ImageNamed (NSImageName.Caution)
		    	};
		      	alert.RunModal();
		      	ActLic.Hidden = false;
		      	ActLic.Enabled = true;
                return 3;
            }
            FileStream myFileStream = new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Open, FileAccess.Read);
            StreamReader myStreamReader = new StreamReader(myFileStream);

            string strReadData;
            string strEncryptedData;
            while ((strReadData = myStreamReader.ReadLine()) != null)
            {
                strEncryptedData = Security.Decrypt(strReadData, Constants.SECURITY_KEY);
                if (strEncryptedData.Contains("PType:"))
                {
                   // Substring(6) skips the six characters of "PType:"; PType lines with any other
                   // value are passed over and the search continues.
                   string strPType = strEncryptedData.Substring(6);
                    if ( strPType == "1")
                    {
                        temp = 1;
                        break;
                    }
                    else if (strPType == "2")
                    {
                        temp = 2;
                        break;
                    }
                    
                }
            }
      	   }
        	catch(Exception e)
       	{
		    	string message = string.Format("{0} exception caught", e);
              	Log.WriteErrorLog(" "+message+" in CheckProductType func" );
       		temp = 1;
       	}
       	return temp;
         }
         /// <summary>
         /// For the license dialog, subscribes to its HideActButton event and passes this
         /// controller as Presentor; for the about dialog only Presentor is set.
         /// </summary>
         public override void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
			{
				base.PrepareForSegue (segue, sender);
				var identifier = segue.Identifier;
				switch (identifier)
				{
					case "LicModalSegue":
						var licDlg = segue.DestinationController as ActivateLicDlg;
						licDlg.HideActButton += (s, e) =>
						{
							ActLic.Hidden = true;
							
							// The handler rereads PType from the config file. A value of "2"
							// disables and hides activation, sets the full product title and
							// leaves the export type popup holding only Constants.SAVING_TYPE; any
							// other value, including "1", "" or the error result, shows activation
							// and the demo title.
							strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
	  			
  							//activation enable/disable
  							if (strProductType == "2") // licensed
  							{
  								ActLic.Enabled = false;
	  							ActLic.Hidden = true;
  								SetWindowTitle(Constants.PRODUCTNAME);
  								
  								PopupExportType.RemoveAllItems();
      							PopupExportType.AddItem(Constants.SAVING_TYPE);
      							PopupExportType.SelectItem(0);
  							}
  							else
  							{
  								ActLic.Enabled = true;
  								ActLic.Hidden = false;
  								SetWindowTitle(Constants.PRODUCTNAMEDEMO);
  							}
  						};
  						licDlg.Presentor = this;
						break;
					case "AbtModalSegue":
						var abtDlg = segue.DestinationController as AboutUsDlg;
						abtDlg.Presentor = this;
						break;
					default:
						break;
				}
			}
	
		/// <summary>
		/// Finds the Local Folders directory of the default profile under ~/Library/Thunderbird,
		/// first from installs.ini and then from profiles.ini; returns "" when neither yields a
		/// path or when anything throws.
		/// </summary>
		public string GetTBDefaultProfile()
	        {
            	string toReturn = "";
      	   	string defaultProfileName = "";
      	   	try
       	  	{
       	  		string strTBProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            		strTBProfilePath += "/Library/Thunderbird";
                if (Directory.Exists(strTBProfilePath))
                {
                    int findInInstalls = 0;
                    string inifileName = strTBProfilePath + "/installs.ini";
                    if (File.Exists(inifileName))
                    {
                        StreamReader inireader2 = new StreamReader(inifileName);
                        if (inireader2 != null)
                        {
                            string line2;
                            // stage2 0 waits for any section header, 1 waits for a Default= line,
                            // and 2 checks only the line right after it: "Locked=1" accepts that
                            // profile, anything else returns to 0 for the next header.
                            int stage2 = 0;
                            while ((line2 = inireader2.ReadLine()) != null)
                            {   
                                if (stage2 == 0)
                                {
                                    if (line2.StartsWith("[", StringComparison.OrdinalIgnoreCase) && line2.EndsWith("]", StringComparison.OrdinalIgnoreCase))
                                    {
                                        stage2 = 1;
                                    }
                                }
                                else if (stage2 == 1)
                                {
                                    if (line2.StartsWith("Default=", StringComparison.OrdinalIgnoreCase))
                                    {
                                        defaultProfileName = line2.Substring(8);
                                        stage2 = 2;

                                    }
                                }
                                else if (stage2 == 2)
                                {
                                    if (line2 == "Locked=1")
                                    {
                                        findInInstalls = 1;
                                        toReturn = strTBProfilePath + "/" + defaultProfileName + "/Mail/Local Folders";
                                        break;
                                    }
                                    else
                                    {
                                        stage2 = 0;
                                    }
                                }
                            }
                            inireader2.Close();
                        }
                    }
                    // Fallback: finds the highest N among [ProfileN] headers in profiles.ini, then
                    // reads that section.
                    if (findInInstalls == 0)
                    {
                        string fileName = strTBProfilePath + "/profiles.ini";
                        if (File.Exists(fileName))
                        {

                            StreamReader inireader = new StreamReader(fileName);
                            if (inireader != null)
                            {
                                string line;
                                int profileNumber=0;
                                int maxProfileNumber = 0;
                                while ((line = inireader.ReadLine()) != null)
                                {
                                    if(line.StartsWith("[Profile", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Takes the text between "[Profile" and "]", so
                                        // "[Profile12]", 11 characters long, gives Substring(8, 2)
                                        // = "12"; a header without a number throws and the method
                                        // returns "".
                                        profileNumber= int.Parse(line.Substring(8,line.Length - 9));
                                        if(profileNumber > maxProfileNumber)
                                        {
                                            maxProfileNumber = profileNumber;
                                        }
                                    }
                                }
                                inireader.Close();

                                inireader = new StreamReader(fileName);
                                string defaultProfile = "[Profile" + maxProfileNumber.ToString() + "]";

                                while ((line = inireader.ReadLine()) != null)
                                {
                                    if (line.StartsWith(defaultProfile, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Skips the two lines after the matching header, takes the
                                        // third and drops its first five characters to get the
                                        // profile folder name, so it depends on the line order
                                        // inside that section.
                                        inireader.ReadLine();
                                        inireader.ReadLine();
                                        line = inireader.ReadLine(); 
                                        string strdefaultProfileNameInfile = line.Remove(0, 5);
                                        toReturn = strTBProfilePath + "/" + strdefaultProfileNameInfile + "/Mail/Local Folders";
                                        break;
                                    }
                                }
                                inireader.Close();
                            }
                        }
                    }
                }
            return toReturn;
      		}
	      	catch(Exception e)
	       	{
			    	string message = string.Format("{0} exception caught", e);
	              		Log.WriteErrorLog(" "+message+" in VC.GTBDP01" );
			return toReturn;
	       	}
        }

		/// <summary>
		/// Finds Local Folders of a profile under ~/Library/Thunderbird/Profiles and sets
		/// TBInstallFlag to 0 when found; otherwise the flag stays 1 and "Not Found" is returned.
		/// </summary>
		public string FindThunderbirdPath()
	    {
            string toReturn = "Not Found";
			TBInstallFlag = 1; //Not Found
      	   	try
       	  	{
       	  		string strTBParentDirPath;
			
				string strFileData = "";
			
				string strTBProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

				strTBParentDirPath = strTBProfilePath + "/Library/Thunderbird/Profiles";
							
				try
				{
					string strTemp = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					strTemp += "/Library/Thunderbird/profiles.ini";
					using(StreamReader reader = new StreamReader(strTemp))
					{
						// The second line of profiles.ini is read as the default entry and its
						// "Default=Profiles/" prefix removed to leave a folder name; read errors
						// here are ignored.
						reader.ReadLine();
						strFileData = reader.ReadLine();
						strFileData = strFileData.Replace("Default=Profiles/", "");
					}
				}
				catch
				{
				
				}
				
				DirectoryInfo dirs = new DirectoryInfo(strTBParentDirPath);
				
				string strmboxPath = string.Empty;
				
				// The length check rejects an empty name, which would make the path the Profiles
				// folder itself.
				if (Directory.Exists(strTBParentDirPath + "/" + strFileData) && (strFileData.Length > 0))
				{
					strmboxPath = strTBParentDirPath + "/" + strFileData;
				}
				else
				{
					// Without a usable named folder, the first subdirectory ending in ".default"
					// is taken; if Profiles does not exist, enumeration throws and the catch
					// returns "Not Found".
					foreach (DirectoryInfo dir in dirs.EnumerateDirectories())
					{	
						if (dir.Name.EndsWith(".default"))
						{
							strmboxPath = dir.FullName;
							break;
						}
																			
					}
				}
				
				if (strmboxPath.Length > 0)
				{
					TBInstallFlag = 0;
					strmboxPath = strmboxPath + "/Mail/Local Folders";
					toReturn = strmboxPath;
				}
            	return toReturn;
      		}
	      	catch(Exception e)
	       	{
			    	string message = string.Format("{0} exception caught", e);
	              		Log.WriteErrorLog(" "+message+" in VC.FTBP01" );
			return toReturn;
	       	}
        }

		/// <summary>
		/// Storyboard outlets; ActLic is shown, hidden and enabled by CheckProductType and the
		/// license segue handler, and BackButton and StopButton by EnableTab4BackButton.
		/// </summary>
		[Outlet]
		NSButton ActLic { get; set; }

		[Outlet]
		NSButton BackButton { get; set; }

		[Outlet]
		NSButton CheckPST1 { get; set; }

		[Outlet]
		NSButton CheckPst2 { get; set; }

		[Outlet]
		NSPopUpButton CheckPST3 { get; set; }

		[Outlet]
		NSComboBox ComboExportType { get; set; }

		[Outlet]
		NSComboBox ComboNameCon { get; set; }

		[Outlet]
		NSTextField DestPathField { get; set; }

		[Outlet]
		NSProgressIndicator FirstProgressBar { get; set; }

		[Outlet]
		NSButton NextButton { get; set; }

		[Outlet]
		NSPopUpButtonCell PopupCellExportType { get; set; }

		[Outlet]
		NSPopUpButton PopupExportType { get; set; }

		[Outlet]
		NSPopUpButton PopupNameCon { get; set; }

		[Outlet]
		NSTextField ProdNameLabelText1 { get; set; }

		[Outlet]
		NSTextField ProdNameLabelText2 { get; set; }

		[Outlet]
		NSButton StopButton { get; set; }

		[Outlet]
		NSTabViewItem Tab1 { get; set; }

		[Outlet]
		NSButton Tab1AddFiles { get; set; }

		[Outlet]
		NSButton Tab1AddFolder { get; set; }

		[Outlet]
		NSProgressIndicator Tab1BusyCursor { get; set; }

		[Outlet]
		NSButton Tab1Remove { get; set; }

		[Outlet]
		NSButton Tab1RemoveAll { get; set; }

		[Outlet]
		NSTableView Tab1Table { get; set; }

		[Outlet]
		NSTableColumn Tab1TableColumn1 { get; set; }

		[Outlet]
		NSTabViewItem Tab2 { get; set; }

		[Outlet]
		NSOutlineView Tab2Table { get; set; }

		[Outlet]
		NSTableColumn Tab2TableColumn1 { get; set; }

		[Outlet]
		NSTabViewItem Tab3 { get; set; }

		[Outlet]
		NSTextField Tab3Box1Text { get; set; }

		[Outlet]
		NSBox Tab3Box2 { get; set; }

		[Outlet]
		NSButton Tab3Box2DestBrowseButton { get; set; }

		[Outlet]
		NSTextField Tab3Box2DestEdit { get; set; }

		[Outlet]
		NSTextField Tab3Box2DestText { get; set; }

		[Outlet]
		NSButton Tab3Box2THelp { get; set; }

		[Outlet]
		NSBox Tab3Box3 { get; set; }

		[Outlet]
		NSComboBox Tab3Box3C1 { get; set; }

		[Outlet]
		NSPopUpButton Tab3Box3C2 { get; set; }

		[Outlet]
		NSTextField Tab3Box3Text { get; set; }

		[Outlet]
		NSBox Tab3Box4 { get; set; }

		[Outlet]
		NSButton Tab3Box4Check { get; set; }

		[Outlet]
		NSTextField Tab3Box4EditEmail { get; set; }

		[Outlet]
		NSTextField Tab3Box4EditHost { get; set; }

		[Outlet]
		NSTextField Tab3Box4EditPass { get; set; }

		[Outlet]
		NSSecureTextField Tab3Box4EditPassword { get; set; }

		[Outlet]
		NSTextField Tab3Box4EditPort { get; set; }

		[Outlet]
		NSTextField Tab3Box4TeaxPass { get; set; }

		[Outlet]
		NSTextField Tab3Box4Text { get; set; }

		[Outlet]
		NSTextField Tab3Box4TextEmail { get; set; }

		[Outlet]
		NSTextField Tab3Box4TextHost { get; set; }

		[Outlet]
		NSTextField Tab3Box4TextPort { get; set; }

		[Outlet]
		NSTabViewItem Tab4 { get; set; }

		[Outlet]
		NSTextField Tab4FileCount { get; set; }

		[Outlet]
		NSProgressIndicator Tab4ProgressBar { get; set; }

		[Outlet]
		NSTableView Tab4Table { get; set; }

		[Outlet]
		NSTableColumn Tab4TableColumn1 { get; set; }

		[Outlet]
		NSTableColumn Tab4TableColumn2 { get; set; }

	}
}
