/*
 * Runs the startup licence check as a scene component and then loads the Interface scene. On start
 * it shows a loading screen, then subscribes to and initializes each listed backend whose
 * ShouldBeUsed is true. It asks the first of them for support. A supported backend is asked for
 * purchase status, while an unsupported backend or a negative answer moves on to the next one.
 * After the last backend the interface loads without setting ownership, while a positive answer
 * sets OwnsFullVersion first.
 */
using System;
using System.Collections.Generic;
using SelbeRio.Data;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM.Code;
using SelbeRio.Interface.DRM.Code.V4;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;
using SelbeRio.Common;
using SelbeRio.Common.ThreadTracker;
using SelbeRio.Common.Logging;

namespace SelbeRio.Interface.DRM
{
    public class DRM : DuplicateSafeComponent<DRM>
    {
        /// <summary>
        /// Frame of the most recent SafeStart, shared by all instances. A second start in the same
        /// frame is treated as a duplicate instance and throws.
        /// </summary>
        private static int LastInitFrame = -1;
        
        private List<DRMBackend> BackendsToUse = new List<DRMBackend>();
        /// <summary>
        /// Only backends listed here are considered at all.
        /// </summary>
        private DRMBackend[] AllBackends = new DRMBackend[]
        {
            new CodeDRMBackendV4()
        };
        
        /// <summary>
        /// Position in BackendsToUse of the backend being queried. Only MoveNext advances it.
        /// </summary>
        private int CurrentIndex;

        /// <summary>
        /// Returns null once the index runs past the list, for example index 1 with a single usable
        /// backend.
        /// </summary>
        private DRMBackend CurrentBackend
        {
            get
            {
                if (BackendsToUse.Count <= CurrentIndex)
                    return null;

                return BackendsToUse[CurrentIndex];
            }
        }

        protected override void SafeStart()
        {
            if (LastInitFrame == Time.frameCount)
            {
                EDULogger.LogError("More than one DRM instance detected", new[] { "DRM", "CRITICAL" });
                throw new InvalidOperationException("More than one DRM instance?");
            }
            
            // Clears the flag set by DRMLoadHelper.LoadDRMScene, so the DRM scene can be requested
            // again.
            DRMLoadHelper.ResetLoadFlag(this);
            ForcedLoadingScreen = Interface.Navigation.Navigator.getInstance().ShowLoadingScreenTillNextScene();
            LastInitFrame = Time.frameCount;
            var crypto = new Crypto();
            
            UsedBackendNames = new List<string>();

            // With no backends the product is treated as owned. MoveNext then compares 0 + 1
            // against a count of 0 and goes straight to LoadInterface.
            if (AllBackends.Length == 0)
            {
                Debug.LogError("No DRM backends found. You may need to fill out/poulate DRM.AllBackends");
                
                    SaveDataManager.getInstance().OwnsFullVersion = true;
                
                MoveNext();
                return;
            }
            
            for (int i = 0; i < AllBackends.Length; i++)
            {
                var backend = AllBackends[i];

                if (!backend.ShouldBeUsed)
                    continue;

                // Handlers are attached before Initialize, so events raised during initialization
                // reach this component.
                BackendsToUse.Add(AllBackends[i]);
                backend.SuportStatusUpdated += Backend_SuportStatusUpdated;
                backend.PurchaseStatusUpdated += Backend_PurchaseStatusUpdated;
                backend.Initialize(new DRMV4Param(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, ProductConfig.getInstance().PACKAGE_NAME));
            }

            // Backends exist but every one declined ShouldBeUsed. This is a hard failure, not an
            // unlock.
            if (BackendsToUse.Count == 0)
            {
                EDULogger.LogError("Didn't find any usable backends. Did you want to use NO_SECURITY", new[] { "DRM", "CRITICAL" });
                throw new Exception("Didn't find any usable backends. Did you want to use NO_SECURITY");
            }

            ProcessBackend();
        }

        private void OnDestroy()
        {
            base.OnDestroy();
            
            foreach (var backend in BackendsToUse)
                backend.CleanUp();

            if (ForcedLoadingScreen != null)
                ForcedLoadingScreen.CleanupTweens();
        }

        /// <summary>
        /// A positive answer from any backend ends the chain. A negative one tries the next
        /// backend.
        /// </summary>
        private void Backend_PurchaseStatusUpdated(bool response, DRMBackend target)
        {
            if (response)
            {
                SaveDataManager.getInstance().OwnsFullVersion = true;
                LoadInterface();
            }

            else
                MoveNext();
        }

        private void Backend_SuportStatusUpdated(bool response, DRMBackend target)
        {
            // The handler is removed on the first answer, so later support dispatches from the
            // same backend are ignored.
            target.SuportStatusUpdated -= Backend_SuportStatusUpdated;

            if (response)
            {
                UsedBackendNames.Add(target.GetType().Name);
                target.QueryPurchaseStatus();
            }
            else
                MoveNext();
        }

        private void ProcessBackend()
        {
            CurrentBackend.QuerySupport();
        }

        /// <summary>
        /// Example with two backends: at index 0 the index becomes 1 and that backend is queried,
        /// while at index 1, 2 &gt;= 2 and the interface loads.
        /// </summary>
        private void MoveNext()
        {
            if (CurrentIndex + 1 >= BackendsToUse.Count)
            {
                LoadInterface();
                return;
            }

            CurrentIndex++;
            ProcessBackend();
        }

        private bool shouldLoadInterface; 

        /// <summary>
        /// Runs, on the main thread during the next frame, a load that LoadInterface deferred from
        /// another thread.
        /// </summary>
        private void Update()
        {
            if (shouldLoadInterface)
            {
                shouldLoadInterface = false;
                LoadInterface();
            }
        }

        private ILoadingScreen ForcedLoadingScreen;

        /// <summary>
        /// Backend callbacks may arrive off the main thread, so in that case only a flag is set for
        /// Update. While the navigator is still loading, this retries every 0.1 seconds through
        /// Invoke.
        /// </summary>
        private void LoadInterface()
        {
            if (!UnityThreadTracker.IsMainThread())
            {
                shouldLoadInterface = true;
                return;
            }

            if (Interface.Navigation.Navigator.getInstance().isLoading)
            {
                Invoke("LoadInterface", 0.1f);
                return;
            }

            Interface.Navigation.Navigator.getInstance().LoadLevel("Interface");
        }

        /// <summary>
        /// Static so UsedBackend can answer after this component is gone. It is null until the
        /// first SafeStart and replaced with an empty list on each start.
        /// </summary>
        private static List<string> UsedBackendNames;

        public static bool UsedBackend(string backendName)
        {
            if (UsedBackendNames == null)
                return false;

            return UsedBackendNames.Contains(backendName);
        }
        
        public static string State = "";
    }
}
