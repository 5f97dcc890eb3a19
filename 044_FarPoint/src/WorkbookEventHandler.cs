/*
 * Serializable delegate in the global namespace taking the sender and a TableChangeInfo argument.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.Win32;

[Serializable]
internal delegate void WorkbookEventHandler(object sender, TableChangeInfo e);
