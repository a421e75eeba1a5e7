/*
 * Once per run, picks a graphics quality level from the Tegra GPU family reported by a native
 * plugin and shows a matching notice. QualityHandlerAndroid disables itself on its first Update,
 * and a static flag stops later instances, so the check happens at most once per process. K1 or
 * newer GPUs get the highest quality level; other devices get the lowest. nvsyscaps wraps the
 * native calls, initialising lazily on the first property read and caching the results in static
 * fields.
 */
using UnityEngine;
using Game.Model;


//Attached to Video Quality Levels GameObject at start Activate Quality Level Window (PopUp where u Select the quality level)
public class QualityHandlerAndroid : MonoBehaviour {

    public SimplyNotification OkNotification;

    public GameObject CampaignButton;

    /// <summary>
    /// Static, so it survives scene loads; only the first instance to update runs the check.
    /// </summary>
    private static bool _firstTime = true;

    
    public DownloadVideoHandler DownloadVideo;

    void Update()
    {
        // Disabled before the check, so the body runs on a single frame even for the instance that
        // does the work.
        enabled = false;
        if (_firstTime)
        {
            _firstTime = false;
            SetOptimalQualityForDevice();
        }
    }

    /// <summary>
    /// Shows the notice, then sets quality. The highest level is index names.Length - 1, so with
    /// six configured levels a K1 device gets index 5; non-Tegra devices get index 0.
    /// </summary>
    void SetOptimalQualityForDevice()
    {
        //Check if is a tegra device
        bool tegra_device = CheckAdvancedTegraDevice();

        // Tegra and TV

        if (tegra_device)
        {
            // On a TV, the confirm button leads to the video download popup; elsewhere it moves UI
            // selection to the campaign button.
            if (DetectTV.IsTV)
            {
                OkNotification.Show(
                string.Empty,
                Localizer.GetText("MENU_TEXT_TEGRA_GPU"),
                Localizer.GetText("GAME_BUTTON_OPTIONS_CONFIRM"),
                delegate ()
                {
                    DownloadVideo.ShowDownloadVideoPopUp();
                },
                 string.Empty, null);

               
            }
            else
            {
                OkNotification.Show(
                        string.Empty,
                        Localizer.GetText("MENU_TEXT_TEGRA_GPU"),
                        Localizer.GetText("GAME_BUTTON_OPTIONS_CONFIRM"),
                        delegate ()
                        {
                            UICamera.selectedObject = CampaignButton;
                        },
                         string.Empty, null);                
            }

            //Hight Cuality Level
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);

        }
        else
        {
            // Non-Tegra devices get a different message, and the confirm button always returns
            // selection to the campaign button.
            OkNotification.Show(
            string.Empty,
            Localizer.GetText("MENU_TEXT_NO_TEGRA_GPU"),
            Localizer.GetText("GAME_BUTTON_OPTIONS_CONFIRM"),
            delegate ()
            {
                UICamera.selectedObject = CampaignButton;
            },
            string.Empty, null);
            //Low Cuality Level
            QualitySettings.SetQualityLevel(0);
        }
        
    }


    /// <summary>
    /// Returns true only for K1 or newer. The comparisons rely on the enum's numeric order, from
    /// ERROR at -2 up to FUTURE at 3, so FUTURE (3) &gt;= K1 (2) also passes.
    /// </summary>
    bool CheckAdvancedTegraDevice()
    {
        int quality_level = 0;
        bool tegra_device = false;
        nvsyscaps.Nv_TegraGpuFamily gpu_family = nvsyscaps.GpuFamily;
        // print writes the reported family to the log.
        print("NVIDIA GPU QualityLevel: " + gpu_family);
        if (gpu_family >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_K1)
        {
            quality_level = 2;
            tegra_device = true;
        }
        else if (gpu_family >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_T4T4i)
        {
            quality_level = 1;
        }
        else if (gpu_family >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_T2T3)
        {
            quality_level = 0;
        }
        else if (gpu_family >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_NOTNV)
        {
            quality_level = 0;
        }
        else if (gpu_family >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_ERROR)
        {
            quality_level = 0;
        }
        else
        {
            quality_level = 0;
        }



        if (!tegra_device)
            quality_level = 0;

        return tegra_device;

    }

}








public class nvsyscaps : MonoBehaviour
{
    public enum Nv_TegraSocFamily
    {
        TEGRA_SOC_ERROR = -2,

        TEGRA_SOC_NOTNV = -1,
        TEGRA_SOC_UNKNOWN = 0,
        TEGRA_SOC_T2 = 1,
        TEGRA_SOC_T3 = 2,
        TEGRA_SOC_T4i = 3,
        TEGRA_SOC_T4 = 4,
        TEGRA_SOC_K1 = 5,
        TEGRA_SOC_K1_64 = 6,
        TEGRA_SOC_FUTURE = 7

    };

    /// <summary>
    /// Values are cast straight from the native int, so a number outside these members still
    /// converts without error.
    /// </summary>
    public enum Nv_TegraGpuFamily
    {
        TEGRA_GPU_ERROR = -2,
        TEGRA_GPU_NOTNV = -1,
        TEGRA_GPU_T2T3 = 0,
        TEGRA_GPU_T4T4i = 1,
        TEGRA_GPU_K1 = 2,
        TEGRA_GPU_FUTURE = 3
    };


    /// <summary>
    /// Each declaration binds a function of the native nvsyscaps library; if the library is
    /// missing, a DllNotFoundException is thrown on the first call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("nvsyscaps")]
    private static extern int nv_init_syscaps();
    
    [System.Runtime.InteropServices.DllImport("nvsyscaps")]
    private static extern int nv_get_soc_family();

    [System.Runtime.InteropServices.DllImport("nvsyscaps")]
    private static extern int nv_get_gpu_family();

    

    private static bool initialized = false;

    /// <summary>
    /// Both families stay at ERROR when initialisation returns -1.
    /// </summary>
    private static Nv_TegraSocFamily soc_family = Nv_TegraSocFamily.TEGRA_SOC_ERROR;

    private static Nv_TegraGpuFamily gpu_family = Nv_TegraGpuFamily.TEGRA_GPU_ERROR;

    
    public static Nv_TegraSocFamily SocFamily
    {
        get
        {
            // Every read first runs the one-time initialisation.
            Init();
            return soc_family;
        }
    }
    

    public static Nv_TegraGpuFamily GpuFamily
    {
        get
        {
            Init();
            return gpu_family;
        }
    }

    

    private static void Init()
    {
        if (!initialized)
        {
            // Set before the native call, so a failing or throwing init is not retried and later
            // reads return the ERROR defaults.
            initialized = true;
            int ret = nv_init_syscaps();
            // When init returns -1, the families are not queried; otherwise both are read and
            // cast.
            if (ret != -1)
            {
                soc_family = (Nv_TegraSocFamily)nv_get_soc_family();
                gpu_family = (Nv_TegraGpuFamily)nv_get_gpu_family();
            }
        }
    }
}
