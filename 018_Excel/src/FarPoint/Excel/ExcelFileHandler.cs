using System;
using System.IO;
using System.Collections;
using GrapeCity.Spreadsheet;
using System.Security.Permissions;

using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

namespace FarPoint.Excel{
	/// <summary>
	/// Represents what the ExcelFileHandler component can do.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ExcelFileHandler{
		/// <summary>
		/// Row and column limits of the legacy binary format. The save paths also use the column
		/// limit as the exclusive upper bound on password length, so a password of 1 to 255
		/// characters is accepted and one of 256 or more is ignored.
		/// </summary>
		public const int EXCEL2003_MAXCOLUMNCOUNT = 256;
		public const int EXCEL2003_MAXROWCOUNT = 65536;
		public const int EXCEL2007_MAXCOLUMNCOUNT = 16384;
		public const int EXCEL2007_MAXROWCOUNT = 1048576;

		/// <summary>
		/// Kept for callers that assign it. No code in this class reads from it.
		/// </summary>
		internal Stream InputStream;
		Workbook workbook;
		internal JalneFenBiffRead biffReader;
		internal JalneFenBiffWrite biffWriter;
		/// <summary>
		/// Set only while an open is running. The finally blocks reset it to None, so it is
		/// non-None only during OpenCore, the OOXML open or a successful format check.
		/// </summary>
		private ExcelWorkbookType openingWorkbookType;
		/// <summary>
		/// Unlike openingWorkbookType, this keeps the detected type after the open finishes.
		/// Callers can still ask what was last opened.
		/// </summary>
		private ExcelWorkbookType lastOpeningWorkbookType;
		internal JalneFenRead xmlReader;
		internal JalneFenWrite xmlWriter;
		bool isEncrypted = false;
		/// <summary>
		/// The container loaded by the last OpenCore. Saves with DocumentCaching clone it so that
		/// storages not rewritten here survive a round trip. A failed Open sets it to null.
		/// </summary>
		CompoundFile compoundFile;
		/// <summary>
		/// Workbook model built by the last binary open. A DocumentCaching save hands it to the
		/// writer so that cached records are reused.
		/// </summary>
		BiffWorkbook biffWorkbook;
		/// <summary>
		/// State kept from the last OOXML open. SaveOoxml reuses it only when DocumentCaching is
		/// set.
		/// </summary>
		CacheContext.CacheState cacheState;
		/// <summary>
		/// Passed into each OOXML open and taken back afterwards, so one instance carries across
		/// successive opens.
		/// </summary>
		ObjectsDeserializer objectsDeserializer;
		
		//Defined for localization
		internal static ResourceManager resources;

		/// <summary>
		/// Used whenever the reader supports protection and no password is given. This lets files
		/// encrypted with this fixed password open and save without asking the caller.
		/// </summary>
		const string DefaultPassword = "VelvetSweatshop";
		/// <summary>
		/// Starting capacity, in bytes, of each control stream buffer built in AddControlStreams.
		/// </summary>
		const int ControlStreamCapacity = 0x1000;

		/// <summary>
		/// Indicates the type of the workbook that is opening.
		/// </summary>
		/// <remarks>This is only used internally by the ExcelFileHandler component.</remarks>
		public ExcelWorkbookType OpeningWorkbookType
		{
			get
			{
				return openingWorkbookType;
			}
		}	

		/// <summary>
		/// Indicates the type of the workbook that is opened.
		/// </summary>
		/// <remarks>This is only used internally by the spread component.</remarks>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable( false )]
		public ExcelWorkbookType LastOpeningWorkbookType
		{
			get
			{
				return lastOpeningWorkbookType;
			}
		}	

		/// <summary>
		/// A model of a workbook opened by the ExcelFileHandler class.
		/// </summary>
		public object OpeningXlsWorkbook
		{
			get{return biffWorkbook;}
			// The cast throws InvalidCastException for any non-null value that is not a
			// BiffWorkbook. A null value clears the cached model.
			set{biffWorkbook = (BiffWorkbook)value;}
		}

		/// <summary>
		/// A model of a file opened by the ExcelFileHandler class.
		/// </summary>
		public object OpeningXlsFile
		{
			get{return compoundFile;}
			// The cast throws InvalidCastException for any non-null value that is not a
			// CompoundFile.
			set{compoundFile = (CompoundFile)value;}
		}

		/// <summary>
		/// Creates a new ExcelFileHandler with no specified attributes.
		/// </summary>
		public ExcelFileHandler(){}

		/// <summary>
		/// Creates a new ExcelFileHandler with the specified attributes.
		/// </summary>
		/// <param name="o">An object that represents either a reading or writing delegate.</param>
		public ExcelFileHandler( object o )
		{
			// The checks are independent rather than else-if, so one object that implements
			// several interfaces fills every matching role.
			if ( o is JalneFenBiffRead )
			{
				biffReader = (JalneFenBiffRead)o;
			}
			if ( o is JalneFenBiffWrite )
			{
				biffWriter = (JalneFenBiffWrite)o;
			}
			if( o is JalneFenRead )
			{
				xmlReader = (JalneFenRead)o;
			}
			if( o is JalneFenWrite )
			{
				xmlWriter = (JalneFenWrite)o;
			}
		}
		
		/// <summary>
		/// Creates a new ExcelFileHandler with the specified attributes.
		/// </summary>
		/// <param name="o">An object that represents either a reading or writing delegate.</param>
		/// <param name="workbook">the workbook object to save the data from.</param>
		public ExcelFileHandler( object o, Workbook workbook ) : this( o )
		{
			this.workbook = workbook;
		}
		
		/// <summary>
		/// Sets the reading delegate for the ExcelFileHandler.
		/// </summary>
		[CLSCompliant(false)]
		public JalneFenRead XmlRead
		{
			set{xmlReader = value;}
		}

        /// <summary>
        /// Gets the resources from the resource manager.
        /// </summary>
        /// <returns>A <see cref="ResourceManager"/> object for the given resource name.</returns>
		public static ResourceManager GetResources()
		{
			if (resources == null)
			{
				// The lazy check is not locked. Two threads racing here may each create a manager,
				// and the last one assigned wins; both read the same resources.
				resources = new ResourceManager("FarPoint.Excel.ExcelStrings", typeof (BiffWriter).Assembly);
			}
			return resources;
		}		
		/// <summary>
		/// Gets the string resource based on a key.
		/// </summary>
		/// <param name="key">The resource key.</param>
		/// <returns>The string resource.</returns>
		private string GetString (string key)
		{
			if (resources == null)
			{
				resources = GetResources();
			}
			return resources.GetString (key);
		}

		/// <summary>
		/// Loads a BIFF formatted workbook stored in a memory stream (unlimited size).
		/// </summary>
		/// <param name="stream">The memory stream that contains the BIFF formatted workbook.</param>
		/// <returns>Returns the result of the operation.</returns>
		internal long OpenBiff( Stream stream, ExcelOpenFlags openFlags )
		{
			// An index of -1 means no particular sheet, so OpenCore takes the whole-workbook read
			// path.
			return OpenCore( null, stream, -1, null, false, openFlags, null );
		}

		/// <summary>
		/// Loads a BIFF formatted file (unlimited size).
		/// </summary>
		/// <param name="stream">The memory stream that contains the BIFF workbook.</param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.</param>
		/// <returns>Returns the result of the operation.</returns>
		internal long OpenBiffAtSheet( Stream stream, Int32 excelSheetIndex, ExcelOpenFlags openFlags )
		{
			return OpenCore( null, stream, excelSheetIndex, null, false, openFlags, null );
		}
		
		/// <summary>
		/// Open a BIFF formatted file in a filepath, or it can be stored in a memory stream
		/// depending on the values for <c>fileName</c> and <c>stream</c> parameters. Using the 
		/// <c>openFlags</c> will allow you to override the way the file is opening and in 
		/// what order the data is entered.  The <c>sheetNames</c> parameter will open 
		/// multiple sheets from an Excel BIFF file.
		/// </summary>
		/// <param name="fileName">The path to the file as a string.</param>
		/// <param name="stream">The memory stream that contains the BIFF workbook.</param>
		/// <param name="sheetNames">
		/// If null, then only one sheet is loaded and the <c>excelSheetIndex</c> variable
		/// is used.  If not null, then the variable <c>sheetNames</c> stores the 
		/// array of sheets to be opened and the <c>excelSheetIndex</c> variable is 
		/// ignored at this time.
		/// </param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.</param>
		/// <param name="openFlags">The flags used to tell the operating system how and in 
		/// what order to read in the Excel file specified.</param>
		/// <param name="isOpenExcelFile">If true, only the file format is checked and no 
		/// workbook data is read.</param>
		/// <param name="password">The password to open document file. Request protection information of Excel file.
		/// If the password is incorrect, an exception is thrown.</param>
		/// <returns>Returns the result of the operation.</returns>
		internal long OpenCore( string fileName, Stream stream, Int32 excelSheetIndex, ArrayList sheetNames, bool isOpenExcelFile, ExcelOpenFlags openFlags, string password )
		{
			// True only when OpenCore opened the file itself from fileName. A stream the caller
			// passes in is never closed here, only rewound.
			bool bStreamPassedIn = false;
			// For this reader type, the stream this method opened is kept open until the outer
			// finally runs, instead of being closed right after the container loads.
			bool bDoNotCloseStream = biffReader is JalneFenBiffRead8;
			try
			{		
				// Set before any work so that readers called during the open can see the format
				// being loaded. The finally block resets it to None.
				openingWorkbookType = ExcelWorkbookType.BIFF;
				lastOpeningWorkbookType = openingWorkbookType;

				BiffStreamReader _biffStreamHandler = null;
				// Starts at the success value. The later checks treat any other value as a failure
				// or a password case.
				ReadStatus _openingStatus = ReadStatus.OK;

				// A new container for every call. The previous compoundFile is replaced even when
				// this open fails.
				compoundFile = new CompoundFile(biffReader as ISupportedProduct);
				 
				// A file name was sent in but no stream was sent in.
				// Open the file and create the stream.
				if ( fileName != null && fileName.Length > 0 )
				{
					stream = File.Open( fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
					bStreamPassedIn = true;
				}
				if( stream == null )
				{
					// A return of 1 means "not a workbook of this format" rather than an
					// exception. Open and the format checks read 1 that way.
					return 1;
				}

				try
				{
					// Load reads the whole stream. After that the stream is either closed or
					// rewound in the finally just below, so callers get it back at position 0.
					compoundFile.Load( stream );
					// This storage is dropped straight after loading, so it is never kept in the
					// cached container and never written back by a caching save.
					compoundFile.RemoveStorage( KnownNames.SignaturesStorage, compoundFile.RootName );
				}
				catch
				{
					// Any load failure, such as data that is not a compound file, is reported as
					// "not this format" and not thrown.
					return 1;
				}
				finally
				{
					if( bStreamPassedIn && !bDoNotCloseStream )
					{
						stream.Close();
						stream.Dispose();
					}
					else
					{
						stream.Seek( 0, SeekOrigin.Begin );
					}
				}

				if( !isOpenExcelFile )
				{
					// if the given stream has IRM and DRM, throw exception
					if( compoundFile.HasStream( OleEncryptionStreamNames.EncryptionInfo, compoundFile.RootName ) && 
						compoundFile.HasStream( OleEncryptionStreamNames.EncryptedPackage, compoundFile.RootName ) )
					{
						throw new ExcelException( GetString( "errExcelIncorrectPassword" ), ExcelExceptionCode.IncorrectPassword );
					}
				}

				bool hasXlsbSourceWorkbook = compoundFile.HasStream( KnownNames.WorkbookStream, compoundFile.RootName );
				bool hasActiveXString = compoundFile.HasStream( KnownNames.ControlsStream, compoundFile.RootName );
				bool hasControDataString = compoundFile.HasStream( KnownNames.ControlDataStream, compoundFile.RootName );

				// The alternate stream is used only when the primary workbook stream is missing.
				// If both exist, the primary wins.
				bool hasAlternateWorkbook = !hasXlsbSourceWorkbook && compoundFile.HasStream( KnownNames.BookStream, compoundFile.RootName );

				if( !hasXlsbSourceWorkbook && !hasAlternateWorkbook )
				{
					return 1;
				}

				Stream workbookStream = compoundFile.GetStream( ( hasXlsbSourceWorkbook ) ? KnownNames.WorkbookStream : KnownNames.BookStream );

				// Make sure that the workbook stream starts with a supported BOF record.
				if( _openingStatus == ReadStatus.OK )
				{
					CheckBiffVersion( workbookStream );
				}

				if( !isOpenExcelFile )
				{
					// Readers with protection support always try the default password, so files
					// encrypted with it open silently.
					if( biffReader is IProtectionSupport && string.IsNullOrEmpty( password ) )
					{
						password = DefaultPassword;
					}

					if( biffReader is IProtectionSupport || ( password != null && password.Length > 0 ) )
					{
						// Decryption runs only when the stream has a FILEPASS record. Unprotected
						// streams pass through unchanged even when a password is given.
						if( IsPasswordProtectedBiff( workbookStream ) )
						{
							BiffPasswordHandler bds = new BiffPasswordHandler( biffWriter as ISupportedProduct );
							MemoryStream exportedStream = null;
							bds.ReadEncryptionInfo( password, workbookStream );
							bds.Key = bds.DeriveBlockKey( password, 0 );
							// A false result means the password did not verify. The status becomes
							// the incorrect-password value and the read below is skipped.
							if( bds.VerifyPassword() )
							{
								exportedStream = bds.DecryptStream( password, workbookStream );
							}
							else
							{
								_openingStatus = ReadStatus.IncorrectPassword;
							}
							// The decrypted stream replaces the original only when their lengths
							// match. Otherwise the encrypted stream is kept and the read proceeds
							// on it.
							if( exportedStream != null && exportedStream.Length == workbookStream.Length )
							{
								workbookStream = bds.ConvertStream( workbookStream, exportedStream );
							}
						}
					}

					if( _openingStatus == ReadStatus.OK )
					{
						_biffStreamHandler = new BiffStreamReader( biffReader, workbookStream );

						// The password is passed on so that the reader can handle protection
						// records that appear after the header.
						_biffStreamHandler.Password = password;

						if( !_biffStreamHandler.IsBiff() )
						{
							throw new ExcelException( GetString( "errBiffStreamError" ) + fileName, ExcelExceptionCode.BiffStreamError );
						}

						if( sheetNames == null )
						{
							// A sheet index other than -1 loads only that sheet; -1 loads the
							// whole workbook. This is used only when no sheet name list is given.
							if( excelSheetIndex != -1 )
								_openingStatus = _biffStreamHandler.ProcessStream( excelSheetIndex, openFlags );
							else
								_openingStatus = _biffStreamHandler.ProcessStream( openFlags );
						}
						else
						{
							_openingStatus = _biffStreamHandler.GetSheetNames( sheetNames );
						}

						// The control streams are applied only when both are present and a target
						// workbook exists. A single one of the two is ignored.
						if( workbook != null && hasControDataString && hasActiveXString )
						{
							_biffStreamHandler.ReadControlStreams( compoundFile.GetStream( KnownNames.ControlsStream ), compoundFile.GetStream( KnownNames.ControlDataStream ) );
						}

						// When a protected file was opened with no password at all, this is
						// reported as an incorrect password rather than the generic
						// password-protected error.
						if( _openingStatus == ReadStatus.PasswordProtected && string.IsNullOrEmpty( password ) )
						{
							_openingStatus = ReadStatus.IncorrectPassword;
						}

						biffWorkbook = _biffStreamHandler.Workbook;
					}
				}

				// The status is turned into an outcome here. Incorrect password and
				// password-protected throw, any other non-success value returns 1, and success
				// returns 0.
				if( _openingStatus == ReadStatus.IncorrectPassword )
				{
					ExcelException bke = new ExcelException( GetString( "errExcelIncorrectPassword" ), ExcelExceptionCode.IncorrectPassword );
					throw bke;
				}
				else if( _openingStatus == ReadStatus.PasswordProtected )
				{
					throw new ExcelException( GetString( "errExcelPasswordProtectedFile" ) );
				}
				else if( _openingStatus != ReadStatus.OK )
				{
					return 1;
				}

				return 0;
			}
			finally
			{
				// This closes the self-opened stream that the inner finally deliberately left open
				// for this reader type.
				if( bStreamPassedIn && bDoNotCloseStream )
				{
					stream.Close();
					stream.Dispose();
				}

				openingWorkbookType = ExcelWorkbookType.None;
				IOptimizedExcel optimizedExcel = biffReader as IOptimizedExcel;
				if( optimizedExcel != null )
				{
					// This always runs, on success, failure or exception, so an optimized reader
					// is never left in a started state.
					optimizedExcel.Stop( -1 );
				}
			}
		}

		/// <summary>
		/// Reads the first record header. It throws unless the header is a BOF record with version
		/// 0x600. Version 0x500 gets its own message, and any other value or a non-BOF record gets
		/// the unknown-format message. The stream is rewound only when the check passes.
		/// </summary>
		private void CheckBiffVersion( Stream stream )
		{
			BiffRecordHeader recordID = new BiffRecordHeader();

			byte[] data = new byte[ 4 ];

			// The return value of Read is not checked. A stream shorter than 4 bytes leaves the
			// rest of the buffer as zeros, so the header comparison fails and the method throws.
			stream.Read( data, 0, 4 );
			recordID.ParseBytes( data );

			if( recordID.RecordType == BiffRec.BOF ) // 0809H: Beginning of file
			{
				BOF bof = new BOF();

				bof.Read( new BinaryReader( stream ) );
				if( bof.vers != 0x600 )
				{
					string names = GetString( "errUnknownFormat" );
					if( bof.vers == 0x500 )
					{
						names = GetString( "errBiff5OrBiff7" );
					}
					throw new ExcelException( GetString( "errUnsupportedBiffVersion" ) + names, ExcelExceptionCode.BiffStreamError );
				}
			}
			else
			{
				throw new ExcelException( GetString( "errUnsupportedBiffVersion" ) + GetString( "errUnknownFormat" ), ExcelExceptionCode.BiffStreamError );
			}

			stream.Seek( 0, SeekOrigin.Begin );
		}

		/// <summary>
		/// Opens the BIFF formatted file in a filepath. 
		/// </summary>
		/// <param name="fileName">The filepath of the file to be opened.</param>
		/// <param name="openFlags">The flags.</param>
		/// <returns></returns>
		internal long OpenBiffFile( string fileName, ExcelOpenFlags openFlags )
		{
			return OpenCore( fileName, null, -1, null, false, openFlags, null );
		}

		/// <summary>
		/// Opens the BIFF formatted file in a filepath. 
		/// </summary>
		/// <param name="fileName">The filepath of the file to be opened.</param>
		/// <param name="excelSheetIndex">The excel sheet index</param>
		/// <param name="openFlags">The flags.</param>
		/// <returns></returns>
		internal long OpenBiffFileAtSheet( string fileName, Int32 excelSheetIndex, ExcelOpenFlags openFlags )
		{
			return OpenCore( fileName, null, excelSheetIndex, null, false, openFlags, null );
		}

		/// <summary>
		/// Check whether password is set to worbook 
		/// </summary>
		/// <param name="stream">Stream</param>
		/// <exception cref="System.Exception">Thrown with the message "PasswordProtected" when the workbook is protected.</exception>
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		internal void CheckNotPasswordProtected( Stream stream )
		{
			// A null stream is accepted and treated as not protected.
			if( stream != null )
			{
				CompoundFile xlsObject = new CompoundFile( biffReader as ISupportedProduct );
				xlsObject.Load( stream );
				// The cast assumes the container returns its streams as MemoryStream. A different
				// Stream type throws InvalidCastException, which IsExcelStream swallows.
				MemoryStream ms = (MemoryStream)xlsObject.GetStream( KnownNames.WorkbookStream );
				if( ( IsPasswordProtectedBiff( ms ) ) )
				{
					// Callers match on this exact message text, so changing it breaks the check in
					// IsExcelStream and the rethrow in Open.
					throw new System.Exception( "PasswordProtected" );
				}
			}
		}

		/// <summary>
		/// Save the workbook as a BIFF workbook in a memory stream.
		/// </summary>
		/// <param name="stream">The memory stream to write the BIFF workbook to.</param>
		/// <param name="saveFlags">Specifies flags to customize save behavior.</param>
		/// <returns>Zero for success, or non-zero for platform-specific errors.</returns>
		internal long SaveBiff( Stream stream, ExcelSaveFlags saveFlags )
		{
			return SaveBiffCore( stream, saveFlags, null );
		}

		/// <summary>
		/// Save the workbook as a BIFF workbook in a memory stream.
		/// </summary>
		/// <param name="stream">The memory stream to write the BIFF workbook to.</param>
		/// <param name="saveFlags">Specifies flags to customize save behavior.</param>
		/// <param name="password">The password to encrypt the workbook.</param>
		/// <returns>Zero for success, or non-zero for platform-specific errors.</returns>
		internal long SaveBiffCore( Stream stream, ExcelSaveFlags saveFlags, string password )
		{
			BiffWriter writer = null;

			bool isSpreadWinProduct = ( biffWriter is ISupportedProduct ) && ( ( ISupportedProduct ) biffWriter ).Product == SupportedProduct.SpreadWin;

			bool isOptimized = biffWriter is IOptimizedMemoryExcelExport;

			// The buffer type depends on the writer. Optimized export gets OptimizedMemoryStream,
			// the SpreadWin product gets BiffMemoryStream, and everything else gets a plain
			// MemoryStream.
			MemoryStream streamToWrite = ( !isOptimized ) ? ( isSpreadWinProduct ? new BiffMemoryStream() : new MemoryStream() ) : new OptimizedMemoryStream();

			writer = new BiffWriter( biffWriter, streamToWrite, workbook );

			// Caching is enabled only when the previously opened container has this storage and
			// the caller asked for DocumentCaching.
			if( compoundFile != null && compoundFile.HasStorage( KnownNames.VbaProjectStorage, compoundFile.RootName ) && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				writer.IsCachingEnabled = true;
			}
			else
			{
				writer.IsCachingEnabled = false;
			}
			if( compoundFile != null && biffWorkbook != null && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				writer.Workbook = biffWorkbook;
			}
			// Passwords of 1 to 255 characters set this flag. The Length > 0 test is already
			// implied by the IsNullOrEmpty check.
			if( !string.IsNullOrEmpty( password ) && password.Length > 0 && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
				writer.IsExternalWorkbook = true;
			
			bool returnValue;
			bool FileSC = writer.WriteWorkbook( saveFlags );
			if( !FileSC )
			{
				return -1;
			}

            // The writer decides whether to emit a FILEPASS record. Encryption is applied only
            // when one is found in what it wrote.
            if( IsPasswordProtectedBiff( streamToWrite ) )
			{
				// This tests biffReader rather than biffWriter, so the default password is applied
				// on save only when the reader supports protection.
				if( biffReader is IProtectionSupport && string.IsNullOrEmpty( password ) )
				{
					password = DefaultPassword;
				}

				BiffPasswordHandler bds = new BiffPasswordHandler( biffWriter as ISupportedProduct );
				MemoryStream exportedStream = null;
				// Unlike the open path, this calls SetPassword and not ReadEncryptionInfo and DeriveBlockKey. The stream is
				// encrypted with EncryptStream rather than decrypted.
				bds.SetPassword( password, 0 );
				if( bds.VerifyPassword() )
				{
					exportedStream = bds.EncryptStream( password, streamToWrite );
				}
				// The encrypted buffer replaces the plain one only when the lengths match.
				// Otherwise the unencrypted stream is saved.
				if( exportedStream != null && exportedStream.Length == streamToWrite.Length )
				{
					streamToWrite = bds.ConvertStream( streamToWrite, exportedStream );
				}
			}

			returnValue = true;

			CompoundFile xlsObject = null;

			// With DocumentCaching, parts from the opened file are carried into a clone. The
			// loaded container itself is never changed by a save.
			if( compoundFile == null || ( saveFlags & ExcelSaveFlags.DocumentCaching ) != ExcelSaveFlags.DocumentCaching )
			{
				xlsObject = new CompoundFile( biffWriter as ISupportedProduct );
			}
			else
			{
				xlsObject = compoundFile.Clone();
			}

			// The workbook stream is written under the primary name. A file opened from the
			// alternate stream is saved under the primary name.
			xlsObject.AddStream( KnownNames.WorkbookStream, streamToWrite );

			// The control streams are always added, even when the writer produced none. This
			// happens before the try, so a writer failure here throws instead of returning -1.
			AddControlStreams( xlsObject, writer );

			try
			{
				// Save failures are turned into -1 here. A writer failure has already returned -1
				// above.
				xlsObject.Save( stream );
			}
			catch
			{
				returnValue = false;
			}

			if( !returnValue )
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Saves the workbook in OOXML format to a stream. 
		/// </summary>
		/// <param name="stream">the stream to save the workbook to</param>
		/// <param name="saveFlags">The flags.</param>
		/// <returns>result of save operation.</returns>
		internal long SaveOoxml( Stream stream, ExcelSaveFlags saveFlags )
		{
			bool ret = false;
			OoxmlDocument document = new OoxmlDocument();
			// The encryption flag is passed on, so the document is written in the form the later
			// encryption step expects.
			document.IsEncrypted = isEncrypted;

			if( cacheState != null && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				document.CacheState = cacheState;
			}

			ret = document.Save( xmlWriter, null, stream, saveFlags );

			if( !ret )
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Saves the workbook in OOXML format to a file. 
		/// </summary>
		/// <param name="fileName">the file name of the file to save</param>
		/// <param name="saveFlags">The flags.</param>
		/// <returns>result of save operation.</returns>
		internal long SaveOoxmlFile( string fileName, ExcelSaveFlags saveFlags )
		{
			bool ret = false;
			OoxmlDocument document = new OoxmlDocument();

			if( cacheState != null && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				document.CacheState = cacheState;
			}

			// A null stream with a file name makes the document write straight to disk. The
			// encrypted flag is not passed here because this path is only used without a password.
			ret = document.Save( xmlWriter, fileName, null, saveFlags );

			if( !ret )
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Saves the file in BIFF format. 
		/// </summary>
		/// <param name="fileName">the file name of the file to save</param>
		/// <param name="saveFlags">The flags.</param>
		/// <returns>result of save operation.</returns>
		internal long SaveBiffFile( string fileName, ExcelSaveFlags saveFlags )
		{
			return SaveBiffFileCore( fileName, saveFlags, null );
		}

		/// <summary>
		/// Saves the file in BIFF format. 
		/// </summary>
		/// <param name="fileName">the file name of the file to save</param>
		/// <param name="saveFlags">The flags.</param>
		/// <param name="password">The password to encrypt the workbook.</param>
		/// <returns>result of save operation.</returns>
		internal long SaveBiffFileCore( string fileName, ExcelSaveFlags saveFlags, string password )
		{
			BiffWriter writer = null;

			bool isSpreadWinProduct = ( biffWriter is ISupportedProduct ) && ( ( ISupportedProduct ) biffWriter ).Product == SupportedProduct.SpreadWin;

			bool isOptimized = biffWriter is IOptimizedMemoryExcelExport;

			MemoryStream streamToWrite = ( !isOptimized ) ? ( isSpreadWinProduct ? new BiffMemoryStream() : new MemoryStream() ) : new OptimizedMemoryStream();

			writer = new BiffWriter( biffWriter, streamToWrite, workbook );


			if( compoundFile != null && compoundFile.HasStorage( KnownNames.VbaProjectStorage, compoundFile.RootName ) && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				writer.IsCachingEnabled = true;
			}
			else
			{
				writer.IsCachingEnabled = false;
			}
			if( compoundFile != null && biffWorkbook != null && ( saveFlags & ExcelSaveFlags.DocumentCaching ) == ExcelSaveFlags.DocumentCaching )
			{
				writer.Workbook = biffWorkbook;
			}
			if( !string.IsNullOrEmpty( password ) && password.Length > 0 && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
				writer.IsExternalWorkbook = true;
			
			// Unlike SaveBiffCore, a writer failure here skips encryption and the container
			// entirely and returns 1.
			bool FileSC = writer.WriteWorkbook( saveFlags );

			if( FileSC )
			{
				if( IsPasswordProtectedBiff( streamToWrite ) )
				{
					if( biffReader is IProtectionSupport && string.IsNullOrEmpty( password ) )
					{
						password = DefaultPassword;
					}

					BiffPasswordHandler bds = new BiffPasswordHandler( biffWriter as ISupportedProduct );
					MemoryStream exportedStream = null;
					bds.SetPassword( password, 0 );
					if( bds.VerifyPassword() )
					{
						exportedStream = bds.EncryptStream( password, streamToWrite );
					}
					if( exportedStream != null && exportedStream.Length == streamToWrite.Length )
					{
						streamToWrite = bds.ConvertStream( streamToWrite, exportedStream );
					}
				}

				CompoundFile xlsObject = null;

				if( compoundFile == null || ( saveFlags & ExcelSaveFlags.DocumentCaching ) != ExcelSaveFlags.DocumentCaching )
				{
					xlsObject = new CompoundFile( biffWriter as ISupportedProduct );
				}
				else
				{
					xlsObject = compoundFile.Clone();
				}

				xlsObject.AddStream( KnownNames.WorkbookStream, streamToWrite );

				AddControlStreams( xlsObject, writer );

				try
				{
					// If Save throws, fs is not closed inside this block, and the error is
					// reported only as 1.
					FileStream fs = File.Create( fileName );
					xlsObject.Save( fs );
					fs.Close();
				}
				catch
				{
					return 1;
				}
			}
			else
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Checks whether the biff strean has workbook protection record.
		/// </summary>
		/// <param name="stream">The Stream.</param>
		/// <returns>Returns whether the biff stream has protection record</returns>
		internal bool IsPasswordProtectedBiff( Stream stream )
		{	bool isEnc = false;

			// Null or empty streams count as unprotected and are not moved.
			if( stream == null || stream.Length == 0 )
				return isEnc;

			byte[] data = new byte[ 4 ];

			BiffRecordHeader recordID1 = new BiffRecordHeader();
			BiffRecordHeader recordID2 = new BiffRecordHeader();
			// Checks the record headers at byte offsets 20 and 24 and accepts FILEPASS at either
			// one. Reads are not length-checked, so a shorter stream compares zero-filled data.
			stream.Seek( 20, SeekOrigin.Begin );
			stream.Read( data, 0, 4 );
			recordID1.ParseBytes( data );

			stream.Seek( 24, SeekOrigin.Begin );
			stream.Read( data, 0, 4 );
			recordID2.ParseBytes( data );

			if( recordID1.RecordType == BiffRec.FILEPASS || recordID2.RecordType == BiffRec.FILEPASS )
			{
				isEnc = true;
			}
			// The stream is rewound on every non-empty path, so callers can read it from the start
			// afterwards.
			stream.Seek( 0, SeekOrigin.Begin );
			return isEnc;
		}

		/// <summary>
		/// Determines if the file path parameter points to a BIFF file spreadsheet.
		/// </summary>
		/// <param name="fileName">The full path to the file.</param>
		/// <returns><c>true</c> if the file is an Excel file, <c>false</c> otherwise.</returns>
		/// <remarks>You will receive an error if the file that you are checking for is open.</remarks>
		public bool IsExcelFile( string fileName )
		{
			bool isBIFF = true;
			return IsExcelFile( fileName, ref isBIFF );
		}

		/// <summary>
		/// Determines if the file path parameter points to an Excel BIFF or Xlsx spreadsheet.
		/// </summary>
		/// <param name="fileName">The path to the file as a string.</param>
		/// <param name="isBIFF">If true, the file is biff file, else the file is OOXML file.</param>
		/// <returns><c>true</c> if the file is an Excel file, <c>false</c> otherwise.</returns>
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool IsExcelFile( string fileName, ref bool isBIFF )
		{
			// A format-only open (isOpenExcelFile true) loads the container and checks the BOF,
			// but skips decryption and does not read workbook data.
			long ret = OpenCore( fileName, null, -1, null, true, ExcelOpenFlags.NoFlagsSet, null );

			// The reader is finished here because the format check may have started it.
			FinishReading();

			// Only a result of 0 means a binary workbook. Any failure falls through to the OOXML
			// probe.
			isBIFF = ( ret == 0 ); // Biff file

			if( !isBIFF ) // Xlsx file or not and encrypted file
			{
				OoxmlDocument document = new OoxmlDocument();

				ISupportedProduct isp = biffReader as ISupportedProduct;

				// The FarPointWin product takes a different OOXML probe, and only that probe
				// records OOXML as the last opened type.
				if( isp != null && isp.Product == SupportedProduct.FarPointWin )
				{
					bool ret2 = document.OpenOrCheck( null, fileName, null, -1, null, true, ExcelOpenFlags.NoFlagsSet, true );
					if( ret2 )
					{
						openingWorkbookType = ExcelWorkbookType.OOXML;
						lastOpeningWorkbookType = openingWorkbookType;
					}
					return ret2;
				}

				return document.Open( null, fileName, null, -1, null, true, ExcelOpenFlags.NoFlagsSet );
			}

			return isBIFF;
		}

		/// <summary>
		/// Determines if the input stream is a BIFF file spreadsheet.
		/// </summary>
		/// <param name="stream">The stream to be checked.</param>
		/// <returns><c>true</c> if the file is an Excel file, <c>false</c> otherwise.</returns>
		/// <remarks>You will receive an error if the file that you are checking for is open.</remarks>
		public bool IsExcelStream( Stream stream )
		{
			bool isBIFF = true;
			return IsExcelStream( stream, ref isBIFF );
		}

		/// <summary>
		/// Determines if the input stream is a BIFF or OOXML file spreadsheet.
		/// </summary>
		/// <param name="stream">The stream to be checked.</param>
		/// <param name="isBIFF">If true, the file is biff file, else the file is OOXML file.</param>
		/// <returns><c>true</c> if the file is an Excel file, <c>false</c> otherwise.</returns>
		public bool IsExcelStream( Stream stream, ref bool isBIFF )
		{
			long ret = OpenCore( null, stream, -1, null, true, ExcelOpenFlags.NoFlagsSet, null );

			isBIFF = ( ret == 0 );

			if( !isBIFF ) // Xlsx file or not and encrypted file
			{
				// OpenCore rewinds a caller stream, but it is rewound again here so the OOXML
				// probe starts at 0.
				stream.Seek( 0, SeekOrigin.Begin );
				// A container holding both encryption streams counts as a workbook file without
				// further probing, because its contents cannot be read without a password.
				if( compoundFile != null && compoundFile.HasStream( OleEncryptionStreamNames.EncryptionInfo, compoundFile.RootName ) &&
				compoundFile.HasStream( OleEncryptionStreamNames.EncryptedPackage, compoundFile.RootName ) )
				{
					return true;
				}
				OoxmlDocument document = new OoxmlDocument();

				ISupportedProduct isp = biffReader as ISupportedProduct;

				if( isp != null && isp.Product == SupportedProduct.FarPointWin )
				{
					bool ret2 = document.OpenOrCheck( null, null, stream, -1, null, true, ExcelOpenFlags.NoFlagsSet, true );
					if( ret2 )
					{
						openingWorkbookType = ExcelWorkbookType.OOXML;
						lastOpeningWorkbookType = openingWorkbookType;
					}
					return ret2;
				}

				return document.Open( null, null, stream, -1, null, true, ExcelOpenFlags.NoFlagsSet );
			}

			return isBIFF;
		}

		#region XlsDesign
		
		/// <summary>
		/// Determines if the file path parameter points to a BIFF spreadsheet.
		/// </summary>
		/// <param name="fileName">The full path to the file.</param>
		/// <param name="isBiff">If true, file is BIFF8 format, else OOXML format</param>
		/// <param name="isEncrypt">If true, file is encrypted, else no encrypt</param>
		/// <returns><b>true</b> if the file is an Excel file, <b>false</b> otherwise.</returns>
		/// <remarks>You will receive an error if the file that you are checking for is open.</remarks>
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool IsExcelFile( string fileName, ref bool isBiff, out bool isEncrypt )
		{
			bool b = false;
			isEncrypt = false;
			FileStream fs = null;
			try
			{
				// Any failure, such as a missing or locked file, is swallowed and reported as
				// false with isEncrypt false. The stream is not closed if an exception is thrown.
				fs = File.Open( fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
				b = IsExcelStream( fs, ref isBiff, out isEncrypt );
				fs.Close();
				fs.Dispose();
			}
			catch
			{ }

			return b;
		}

		/// <summary>
		/// Determines if the input stream is spreadsheet.
		/// </summary>
		/// <param name="stream">The stream to be checked.</param>
		/// <param name="isBiff">If true, file is BIFF format, else OOXML format</param>
		/// <param name="isEncrypt">If true, file is encrypted, else no encrypt</param>
		/// <returns><c>true</c> if the file is an Excel file, <c>false</c> otherwise.</returns>
		/// <remarks>You will receive an error if the file that you are checking for is open.</remarks>
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		public bool IsExcelStream( Stream stream, ref bool isBiff, out bool isEncrypt )
		{
			bool b = false;
			isEncrypt = false;
			try
			{
				b = IsExcelStream( stream, ref isBiff );
				if( b )
				{
					stream.Seek( 0, SeekOrigin.Begin );
					// An encrypted OOXML package is stored in a compound container, so it is
					// reported as encrypted and as not binary.
					if( compoundFile != null && compoundFile.HasStream( OleEncryptionStreamNames.EncryptionInfo, compoundFile.RootName ) &&
				compoundFile.HasStream( OleEncryptionStreamNames.EncryptedPackage, compoundFile.RootName ) )
					{
						isEncrypt = true;
						isBiff = false;
					}
					else
						CheckNotPasswordProtected( stream );
				}
			}
			catch( System.Exception e )
			{
				// Only the protection signal is turned into a result. Every other exception is
				// swallowed and leaves the result already computed.
				if( e.Message == "PasswordProtected" )
				{
					isEncrypt = true;
					if( !b )
					{
						isBiff = false;
						b = true;
					}
				}
			}
			finally
			{
				// The stream is always rewound for the caller, and the reader is finished, even
				// after an exception.
				stream.Seek( 0, SeekOrigin.Begin );
				FinishReading();
			}
			return b;
		}

		/// <summary>
		/// Open a BIFF formated file in a filepath with a specified password and opening options.
		/// </summary>
		/// <param name="fileName">The path to the file as a string.</param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.</param>
		/// <param name="openFlags">The flags used to tell the operating system how and in 
		/// what order to read in the Excel file specified.</param>
		/// <returns>Bool result of the operation.</returns>
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool Open( string fileName, Int32 excelSheetIndex, ExcelOpenFlags openFlags )
		{
			return this.Open( fileName, null, null, excelSheetIndex, openFlags, null );
		}

		/// <summary>
		/// Open a BIFF formated file in a filepath with a specified password and opening options.
		/// </summary>
		/// <param name="fileName">The path to the file as a string.</param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.</param>
		/// <param name="openFlags">The flags used to tell the operating system how and in 
		/// what order to read in the Excel file specified.</param>
		/// <param name="password">The password to open document file. When sheet protection 
		/// is specified in document, request sheet protection information of Excel file.
		/// Further, if the password is incorrect, an exception is thrown.</param>
		/// <returns>Bool result of the operation.</returns>
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool Open( string fileName, Int32 excelSheetIndex, ExcelOpenFlags openFlags, string password )
		{
			return this.Open( fileName, null, null, excelSheetIndex, openFlags, password );
		}

		/// <summary>
		/// Opens a BIFF formated file in a stream. 
		/// </summary>
		/// <param name="stream">Memory stream to open.</param>
		/// <param name="fileName">The path to the Excel file to be opened.</param>
		/// <param name="sheetNames">If null, then only one sheet, the one that 
		/// matches the <c>excelSheetIndex</c> parameter is opened.  If not 
		/// null, then the variable <c>sheetNames</c> stores the array of 
		/// sheets to be opened and the <c>excelSheetIndex</c> variable is 
		/// ignored at this time.</param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.
		/// You should specify a large value, such as -1, to open all sheets.</param>
		/// <param name="openFlags">Flags specifying how the file is opened.</param>
		/// <returns>Success of the file open operation.</returns>
		public bool Open( string fileName, Stream stream, ArrayList sheetNames, Int32 excelSheetIndex, ExcelOpenFlags openFlags )
		{
			return this.Open( fileName, stream, sheetNames, excelSheetIndex, openFlags, null );
		}

		/// <summary>
		/// Opens a Excel file at a file path or a memory stream.
		/// Errors in the opening process will throw exceptions.
		/// </summary>
		/// <param name="fileName">The path to the Excel file to be opened.</param>
		/// <param name="stream">The Memory stream to open.</param>
		/// <param name="sheetNames">If null, then only one sheet, the one that 
		/// matches the <c>excelSheetIndex</c> parameter is opened.  If not 
		/// null, then the variable <c>sheetNames</c> stores the array of 
		/// sheets to be opened and the <c>excelSheetIndex</c> variable is 
		/// ignored at this time.</param>
		/// <param name="excelSheetIndex">The zero-based index of the sheet that will be brought open and displayed.
		/// You should specify a large value, such as -1, to open all sheets.</param>
		/// <param name="openFlags">Flags specifying how the file is opened.</param>
		/// <param name="password">The password to open document file. When sheet protection 
		/// is specified in document, request sheet protection information of Excel file.
		/// Further, if the password is incorrect, an exception is raised.</param>
		/// <returns>Success of the file open operation.</returns>
		public bool Open( string fileName, Stream stream, ArrayList sheetNames, Int32 excelSheetIndex, ExcelOpenFlags openFlags, string password )
		{
			return Open( fileName, stream, sheetNames, excelSheetIndex, openFlags, password, null );
		}

		/// <summary>
		/// Returns true for a successful binary or OOXML open. It returns false for empty input or
		/// a file that is not a compound file, and false for most swallowed ExcelExceptions.
		/// Incorrect-password and non-ExcelException errors are rethrown. Every failure is also
		/// added to warningList when one is given.
		/// </summary>
		public bool Open( string fileName, Stream stream, ArrayList sheetNames, Int32 excelSheetIndex, ExcelOpenFlags openFlags, string password, ExcelWarningList warningList )
		{
			bool hasFile = false;
			bool isBiff = true;

			// A file name takes priority over the stream. The stream is checked for emptiness only
			// when no file name is given.
			if( fileName == null || fileName.Length == 0 )
			{
				if( stream == null || stream.Length == 0 )
				{
					return false;
				}
			}
			else
			{
				hasFile = true;
			}

			try
			{
				long l = 0;

				if( hasFile )
				{
					// l is reused. Here 0 means a compound container; later it holds the OpenCore
					// result.
					l = ( !CompoundFile.IsCompoundFilePath( fileName ) ) ? 1 : 0;
				}
				else
				{
					l = ( !CompoundFile.IsCompoundFileStream( stream ) ) ? 1 : 0;
				}

				// Readers with protection support always try OOXML decryption, falling back to the
				// default password. Other readers try it only on compound input when a password is
				// given.
				if( biffReader is IProtectionSupport )
				{
					Stream unencryptedStream = null;
					isEncrypted = XlsxEncryptionHelper.DecryptOpenXml( fileName, stream, out unencryptedStream,
						string.IsNullOrEmpty( password ) ? DefaultPassword : password, biffReader as ISupportedProduct );

					if( isEncrypted && unencryptedStream != null )
					{
						// From here on the decrypted stream is used. fileName is still passed on
						// below, so the OOXML reader gets both values.
						stream = unencryptedStream;
					}
				}
				else
					if( l == 0 && password != null )
				{
					Stream unencryptedStream = null;
					isEncrypted = XlsxEncryptionHelper.DecryptOpenXml( fileName, stream, out unencryptedStream,
						password, biffReader as ISupportedProduct );

					if( isEncrypted && unencryptedStream != null )
					{
						stream = unencryptedStream;
					}
				}

				// Only unencrypted compound containers take the binary path. Everything else,
				// including decrypted OOXML, goes to the OOXML branch.
				if( l == 0 && !isEncrypted )
				{
					if( hasFile )
					{
						try
						{
							l = OpenCore( fileName, null, excelSheetIndex, sheetNames, false, openFlags, password );
						}
						catch( ExcelException bke1 )
						{
							// Incorrect-password errors are rethrown unchanged, so callers can
							// prompt again. Other ExcelExceptions are wrapped with a file-open
							// message.
							if( bke1.Code == ExcelExceptionCode.IncorrectPassword )
								throw;

							ExcelException bke = new ExcelException( PriraLioResource.resourceManager.GetString( "PriraLio.FileOpenError" ) + bke1.Message, bke1 );
							throw bke;

						}
						catch( System.Exception e )
						{
							FinishReading();
							ResetOpeningFile();
							// The protection signal text is preserved by rethrowing it. Every
							// other exception is wrapped in an ExcelException.
							if( e.Message == "PasswordProtected" )
								throw;

							ExcelException bke = new ExcelException( PriraLioResource.resourceManager.GetString( "PriraLio.FileOpenError" ) + e.Message, e );
							throw bke;
						}

						FinishReading();
					}
					else
					{
						l = OpenCore( null, stream, excelSheetIndex, sheetNames, false, openFlags, password );
					}

					if( l != 0 )
					{
						// A result with all bits of this mask set is reported as a sharing
						// violation. A plain 1 means "not this format" and returns false.
						if( ( l & 2147680288 ) == 2147680288 )
						{
							throw new ExcelException( GetString( "errFileSharingViolation" ) + fileName, ExcelExceptionCode.SharingViolation, l );
						}
						if( l == 1 )
						{
							return false;
						}
						throw new ExcelException( GetString( "errFileLoadError" ) + fileName, ExcelExceptionCode.Unknown, l );
					}
				}
				else
				{
					OoxmlDocument document = new OoxmlDocument();
					if( isEncrypted )
					{
						document.IsEncrypted = isEncrypted;
					}
					ISupportedProduct product = biffReader as ISupportedProduct;
					try
					{
						openingWorkbookType = ExcelWorkbookType.OOXML;
						lastOpeningWorkbookType = openingWorkbookType;
						document.Deserializer = objectsDeserializer;
						// Open returns false when the input is not a readable OOXML package. That
						// is turned into a NotStructuredStorage exception below.
						isBiff = document.Open( xmlReader, fileName, stream, excelSheetIndex, sheetNames, false, openFlags );
					}
					catch( ExcelException ebk1 )
					{
						if( ebk1.Code == ExcelExceptionCode.IncorrectPassword )
							throw;

						ExcelException bke = new ExcelException( GetString( "errFailedOnFileOpen" ) + ebk1.Message, ebk1 );
						throw bke;
					}
					finally
					{
						openingWorkbookType = ExcelWorkbookType.None;
						// Only FarPointWin gets its caller stream rewound after an OOXML open.
						if( !hasFile && product != null && product.Product == SupportedProduct.FarPointWin )
							stream.Seek( 0, SeekOrigin.Begin );
					}

					// Stored only after a successful OOXML open, so an exception leaves the
					// previous cache state in place.
					cacheState = document.CacheState;
					objectsDeserializer = document.Deserializer;

					if( !isBiff )
					{
						throw new ExcelException( ( fileName + GetString( "errNotStructuredStorageFile" ) ), ExcelExceptionCode.NotStructuredStorage );
					}
				}
				return isBiff;
			}
			catch( ExcelException bke1 )
			{
				// Most ExcelExceptions are reported only through warningList and end in a false
				// result. Only incorrect password escapes as an exception.
				isBiff = false;
				if( warningList != null )
				{
					warningList.AddWarning( bke1.Message, ExcelWarningCode.CannotOpen );
				}
				FinishReading();
				ResetOpeningFile();
				if( bke1.Code == ExcelExceptionCode.IncorrectPassword )
					throw bke1;
			}
			catch( System.Exception e1 )
			{
				isBiff = false;
				if( warningList != null )
				{
					warningList.AddWarning( e1.Message, ExcelWarningCode.CannotOpen );
				}
				FinishReading();
				ResetOpeningFile();
				throw;
			}
			return isBiff;
		}

		/// <summary>
		/// Save the Excel file into stream.
		/// </summary>
		/// <param name="stream">the stream to save the file</param>
		/// <returns>the result of save operation</returns>
		public bool Save( Stream stream )
		{
			bool ret = true;

			// The result of SaveBiff decides the return value of this overload.
			long l = SaveBiff( stream, ExcelSaveFlags.NoFlagsSet );
			ret = ( l == 0 );

			biffWriter.Finish();

			return ret;
		}

		/// <summary>
		/// Save the Excel file into stream with password.
		/// </summary>
		/// <param name="stream">the stream to save the file</param>
		/// <param name="saveFlags">The flags.</param>
		/// <returns>the result of save operation</returns>
		public bool Save( Stream stream, ExcelSaveFlags saveFlags )
		{
			return this.Save( stream, saveFlags, null );
		}

		/// <summary>
		/// Save the Excel file into stream with password.
		/// </summary>
		/// <param name="stream">the stream to save the file</param>
		/// <param name="saveFlags">The flags.</param>
		/// <param name="password">The password to encrypt the 
		/// file</param>
		/// <returns>the result of save operation</returns>
		public bool Save( Stream stream, ExcelSaveFlags saveFlags, string password )
		{
			bool ret = true;

			long l = 0;

			Stream oriStream = stream;
			// Encrypted OOXML is first written to a memory buffer. oriStream is kept so the
			// encrypted bytes can be copied to it afterwards.
			if( ( saveFlags & ExcelSaveFlags.UseOOXMLFormat ) == ExcelSaveFlags.UseOOXMLFormat )
			{
				if( !String.IsNullOrEmpty( password ) && password.Length > 0 && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
				{
					isEncrypted = true;
					stream = new MemoryStream();
				}

				l = SaveOoxml( stream, saveFlags );
			}
			else
			{
				// old behavior
				l = SaveBiffCore( stream, saveFlags, password );
			}

			// Finish runs before encryption, so the writer is finished whatever happens next.
			biffWriter.Finish();

			if( l != 0 )
			{
				return false;
			}

			bool doXlsxEncryption = ( saveFlags & ExcelSaveFlags.UseOOXMLFormat ) == ExcelSaveFlags.UseOOXMLFormat;
			// This condition matches the one that redirected stream to the buffer above. Password
			// lengths of 256 or more skip encryption and write plain OOXML straight to the
			// caller's stream.
			if( doXlsxEncryption && !String.IsNullOrEmpty( password ) && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
			{
				// Encryption reads the buffered package from the start.
				stream.Seek( 0, SeekOrigin.Begin );

				MemoryStream encryptedExcel;
				ret = XlsxEncryptionHelper.EncryptOpenXml( stream, out encryptedExcel, password );
				if( ret && encryptedExcel != null )
				{
					// The encrypted bytes are written at the current position of the caller's
					// stream, which is not rewound first.
					encryptedExcel.WriteTo( oriStream );
				}
			}

			return ret;
		}

		/// <summary>
		/// Saves the file. 
		/// </summary>
		/// <param name="fileName">the file name of the file to save</param>
		/// <param name="saveFlags">The flags.</param>
		/// <returns>result of save operation.</returns>
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool Save( string fileName, ExcelSaveFlags saveFlags )
		{
			return this.Save( fileName, saveFlags, null );
		}

		/// <summary>
		/// Saves the file. 
		/// </summary>
		/// <param name="fileName">the file name of the file to save</param>
		/// <param name="saveFlags">The flags.</param>
		/// <param name="password">The password to encrypt the file</param>
		/// <returns>result of save operation.</returns>
		[FileIOPermission( SecurityAction.LinkDemand )]
		public bool Save( string fileName, ExcelSaveFlags saveFlags, string password )
		{
			bool ret = true;

			long l = 0;
			// This buffer is used only for encrypted OOXML. In every other branch it stays empty.
			MemoryStream s = new MemoryStream();
			if( ( saveFlags & ExcelSaveFlags.UseOOXMLFormat ) == ExcelSaveFlags.UseOOXMLFormat )
			{
				if( !String.IsNullOrEmpty( password ) && password.Length > 0 && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
				{
					isEncrypted = true;
					l = SaveOoxml( s, saveFlags );
				}
				else
				{
					l = SaveOoxmlFile( fileName, saveFlags );
				}
			}
			else
			{
				// old behavior
				l = SaveBiffFileCore( fileName, saveFlags, password );
			}
			biffWriter.Finish();

			// Encrypt the OOXML output when a password is given
			bool doXlsxEncryption = ( saveFlags & ExcelSaveFlags.UseOOXMLFormat ) == ExcelSaveFlags.UseOOXMLFormat;
			if( doXlsxEncryption && !String.IsNullOrEmpty( password ) && password.Length < EXCEL2003_MAXCOLUMNCOUNT )
			{
				s.Seek( 0, SeekOrigin.Begin );

				MemoryStream encryptedExcel;
				ret = XlsxEncryptionHelper.EncryptOpenXml( s, out encryptedExcel, password );
				if( ret && encryptedExcel != null )
				{
					// FileMode.Create truncates any existing file, so the encrypted output
					// replaces it completely.
					using( FileStream newExcelFile = File.Open( fileName, FileMode.Create, FileAccess.ReadWrite ) )
					{
						encryptedExcel.WriteTo( newExcelFile );
					}
				}
			}

			if( l != 0 )
			{
				// A result with all bits of this mask set, or a masked value equal to 2147680289,
				// counts as a sharing violation. Any other non-zero result throws a generic save
				// error.
				if( ( l & 2147680288 ) == 2147680288 ||
					( l & 2147680288 ) == 2147680289 )
				{
					throw new ExcelException( GetString( "errFileSharingViolation" ) + fileName, ExcelExceptionCode.SharingViolation, l );
				}
				throw new ExcelException( GetString( "errFileSaveError" ) + fileName, ExcelExceptionCode.Unknown, l );
			}

			return ret;
		}

		/// <summary>
		/// Call all finish method for cleaning the object state.
		/// </summary>
		private void FinishReading()
		{
			if( biffReader != null )
			{
				biffReader.Finish();
			}
		}

		/// <summary>
		/// Store the control-related data streams in the compound file.
		/// </summary>
		/// <param name="xlsObject">CompoundFile object</param>
		/// <param name="writer">BiffWriter</param>
		static private void AddControlStreams( CompoundFile xlsObject, BiffWriter writer )
		{
			if( xlsObject == null )
			{
				// Only the container is checked. A null writer fails on WriteControlStreams with a
				// NullReferenceException.
				throw ( new ArgumentNullException() );
			}

			MemoryStream activeXMs = new MemoryStream( ControlStreamCapacity );
			MemoryStream controlDataMs = new MemoryStream( ControlStreamCapacity );
			// Each stream is pre-sized to its full capacity before the writer fills it. How much
			// of that length is kept depends on WriteControlStreams.
			activeXMs.SetLength( 0x1000 );
			controlDataMs.SetLength( 0x1000 );

			writer.WriteControlStreams( activeXMs, controlDataMs );

			xlsObject.AddStream( KnownNames.ControlsStream, activeXMs );
			xlsObject.AddStream( KnownNames.ControlDataStream, controlDataMs );
		}

		private void ResetOpeningFile()
		{
			// Dropping these stops a failed open from leaving stale cached parts behind for the
			// next DocumentCaching save.
			compoundFile = null;
			biffWorkbook = null;
		}

		private void ResetCacheState()
		{
			cacheState = null;
		}

		internal void ResetOpeningState()
		{
			ResetOpeningFile();
			ResetCacheState();
		}

		/// <summary>
		/// Copies references, not copies of the objects. Both handlers then share the same
		/// container, model and cache state, so a later change through either one is seen by the
		/// other.
		/// </summary>
		public void CopyOpeningExcelFilesFrom( ExcelFileHandler excelFileHandler )
		{
			if( excelFileHandler == null )
				throw new ArgumentNullException( "excelFileHandler" );

			biffWorkbook = excelFileHandler.biffWorkbook;
			compoundFile = excelFileHandler.compoundFile;
			cacheState = excelFileHandler.cacheState;
		}

		#endregion
	}
}
