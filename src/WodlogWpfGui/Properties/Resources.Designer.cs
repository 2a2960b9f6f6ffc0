namespace WodlogWpfGui.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WodlogWpfGui.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        internal static string AddingReport {
            get {
                return ResourceManager.GetString("AddingReport", resourceCulture);
            }
        }

        internal static string CloneWindow {
            get {
                return ResourceManager.GetString("CloneWindow", resourceCulture);
            }
        }

        internal static string CloningWindow {
            get {
                return ResourceManager.GetString("CloningWindow", resourceCulture);
            }
        }

        internal static string DoYouWishToSaveOnClose {
            get {
                return ResourceManager.GetString("DoYouWishToSaveOnClose", resourceCulture);
            }
        }

        internal static string ErrorReading {
            get {
                return ResourceManager.GetString("ErrorReading", resourceCulture);
            }
        }

        internal static string ExceptionErrorWhileOpenPipe {
            get {
                return ResourceManager.GetString("ExceptionErrorWhileOpenPipe", resourceCulture);
            }
        }

        internal static string ExceptionNothingToWrite {
            get {
                return ResourceManager.GetString("ExceptionNothingToWrite", resourceCulture);
            }
        }

        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        internal static string NDash {
            get {
                return ResourceManager.GetString("NDash", resourceCulture);
            }
        }

        internal static string NewReport {
            get {
                return ResourceManager.GetString("NewReport", resourceCulture);
            }
        }

        internal static string PasteHelper {
            get {
                return ResourceManager.GetString("PasteHelper", resourceCulture);
            }
        }

        internal static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }

        internal static string ReportCouldNotBeAdded {
            get {
                return ResourceManager.GetString("ReportCouldNotBeAdded", resourceCulture);
            }
        }

        internal static string ReportHasNotBeenSaved {
            get {
                return ResourceManager.GetString("ReportHasNotBeenSaved", resourceCulture);
            }
        }

        internal static string ReportMismatchSave {
            get {
                return ResourceManager.GetString("ReportMismatchSave", resourceCulture);
            }
        }

        internal static string UnhandledErrorWhileParsing {
            get {
                return ResourceManager.GetString("UnhandledErrorWhileParsing", resourceCulture);
            }
        }

        internal static string UnkownErrorWhilePasting {
            get {
                return ResourceManager.GetString("UnkownErrorWhilePasting", resourceCulture);
            }
        }

        internal static string UnkownReport {
            get {
                return ResourceManager.GetString("UnkownReport", resourceCulture);
            }
        }

        internal static string Wodlog {
            get {
                return ResourceManager.GetString("Wodlog", resourceCulture);
            }
        }

        internal static string WodlogFileDialogFilter {
            get {
                return ResourceManager.GetString("WodlogFileDialogFilter", resourceCulture);
            }
        }

        internal static string WodlogLicenseUrl {
            get {
                return ResourceManager.GetString("WodlogLicenseUrl", resourceCulture);
            }
        }

        internal static string WodlogSourceCodeUrl {
            get {
                return ResourceManager.GetString("WodlogSourceCodeUrl", resourceCulture);
            }
        }

        internal static string WodlogWebsite {
            get {
                return ResourceManager.GetString("WodlogWebsite", resourceCulture);
            }
        }

        internal static string WodlogWebsiteUrl {
            get {
                return ResourceManager.GetString("WodlogWebsiteUrl", resourceCulture);
            }
        }
    }
}
