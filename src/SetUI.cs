using UnityEngine;
using UnityEngine.UI;
using System;

public class SetUI : MonoBehaviour
{
    //This script checks the ratio, pixels, inches, pixels/inches of all of the device
    //And it uses it to create the correct sizes for all UI aspects

    public enum DeviceRotation
    {
        Landscape,
        Portrait
    }

    /// <summary>
    /// Set in Awake; flat or unknown orientations leave it as Landscape.
    /// </summary>
    public static DeviceRotation currentRotation = DeviceRotation.Landscape;

    public enum DeviceAspectRatio
    {
        Widescreen,
        WidescreenExtraHeight,
        ClassicTv,
        Cinemascope,
        CustomRatio
    }

    public enum DeviceSize
    {
        Monitor,
        SmartphoneS,
        SmartphoneM,
        SmartphoneL,
        TabletS,
        TabletM,
        TabletL
    }

    /// <summary>
    /// Static values that other scripts read, so this Awake must run before theirs.
    /// </summary>
    public static DeviceSize deviceSize;

    public static DeviceAspectRatio deviceRatio;

    public static float border;

    //The borders that should be added for the different devices
    [SerializeField] private float borderSmartphone;
    [SerializeField] private float borderTablet;
    [SerializeField] private float borderMonitor;

    //The UI Text that will be used to show the correct device sizes
    [SerializeField] private Text deviceInfo;
    [SerializeField] private Text debugDeviceSize;

    public static float currentWidth;
    public static float currentHeight;

    //The operating devices ratios in decimals and inches
    private float deviceDpi;
    private float deviceInch;
    private Resolution deviceResolution; //Device resolution in pixels
    private float currentRatio; //Ratio where the width remains 1, and the height will convert to a decimal number

    //The physical size of the device screen
    private float physicalSizeX;
    private float physicalSizeY;

    private void Awake()
    {
        //Default is landscape
        currentRotation = DeviceRotation.Landscape;

        //Check if the device should be rotated
        if(Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            Debug.Log("Portrait MODUS");
            currentRotation = DeviceRotation.Portrait;
        }
        else if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            Debug.Log("Landscape MODUS");
            currentRotation = DeviceRotation.Landscape;
        }

        //Get the size of the device in inches
        deviceDpi = Screen.dpi;
        Debug.Log("DPI on device is: " + deviceDpi);

        //The device resolution is used to get the used pixels. These pixels will be used to calulcate the other ratios
        deviceResolution = Screen.currentResolution;

        //Measure the resolution in decimals to get the ratio
        if(currentRotation == DeviceRotation.Portrait)
        {
            currentWidth = deviceResolution.width * 1; //Width remains 1,.. Give it the public variables to use for normalizing
            currentHeight = deviceResolution.height * 1;
            // In portrait this is height over width, and in landscape width over height, so with a
            // tall portrait resolution both give the long side over the short side, e.g. 1920/1080
            // = 1.78.
            currentRatio = currentHeight / currentWidth; //Calculate the ratio by dividing the height by the width and the output will be a decimal number

            Debug.Log("Portrait: currentRatio is: " + currentRatio + " " + currentHeight + " / " + currentWidth);
        }
        else if(currentRotation == DeviceRotation.Landscape)
        {
            currentWidth = deviceResolution.width * 1;
            currentHeight = deviceResolution.height * 1;
            currentRatio = currentWidth / currentHeight;

            Debug.Log("Landscape currentRatio is: " + currentRatio + " (" + currentWidth + "/" + currentHeight + ")");
        }

        //Calculate the diagonal pixels of the device by using Pythagoras' theorem and calulcating the hypotenuse
            // a^2 + b^2 = c^2
        float pythagoras = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

        //Get the full diagonal number of pixels on the device to divide it by the dpi and get the amount of inches
             // 2560 pixels / 300 pixels = 8,33 pixels per inch = Screen size is 8.33 inches
        deviceInch = pythagoras / Screen.dpi;
        physicalSizeX = Screen.width / Screen.dpi;
        physicalSizeY = Screen.height / Screen.dpi;

        //Declar the UI size depending on the calculated inches of the screen
        /// <summary>
        /// The measuring of a normal display (monitor sizes: 24", 22", 21.5", 21", 19.5", 18.5", 16")
        /// If the smallest monitor size is astablished all bigger monitor sizes are 13.3" or higher
        /// </summary>
        if (deviceInch >= 13.3f)
        {
            deviceSize = DeviceSize.Monitor;
        }
        /// <summary>
        /// The measuring of a iPad pro 11" (2020 model) is determined 11,3" and 13" for the 12.9" ipad pro  
        /// Because not all tablet devices and monitors match it determines that devices higher then 13" is a tablet
        /// And because other tablet devices are wider and have more pixels per inch it is determined that these devices is a tablet as well.
        /// A custom boundery is made within the measures for the iPad pro 12.9"
        /// </summary>
        else if(deviceInch >= 11 && deviceDpi > 140 && deviceInch < 13 && deviceDpi > 140)
        {
            deviceSize = DeviceSize.TabletL;
        }
        /// <summary>
        /// The measuring of a iPad pro 10.5" are 10,5" and 9.7" for the pro 9.7" and 2018/19 iPad 9.7" models and ~10.9" for the 2020 iPad 10.9"
        ///  
        /// Because not all tablet devices match it determines that devices higher then 9.5" is a tablet
        /// And because other tablet devices are wider and have more pixels per inch it is determined that these devices is a tablet as well.
        /// A custom boundery is made within the measures for the iPad pro 9.7" devices.
        /// </summary>
        else if (deviceInch >= 9.5f && deviceDpi > 140 || deviceInch >= 10.9f && deviceDpi < 140)
        {
            deviceSize = DeviceSize.TabletM;
        }
        /// <summary>
        /// The measures of a iPad mini 7.9" and the Xiaomi PowerPad 8.0", 8.4" and 8.8"
        /// </summary>
        else if (deviceInch >= 7 && deviceDpi > 140 || deviceInch >= 9.4f && deviceDpi < 140)
        {
            deviceSize = DeviceSize.TabletS;
        }
        /// <summary>
        /// The measures of a iPhone 6, 6+ 6s, 6s+ and the iPhone 11 Pro and are a bit bigger &
        /// The Xiaomi Mi devices from the 1-8 Series are all near the 5.2" inch, like the Mi5c, Mi9, Mi8se and Mi5s
        /// The device "Nexus 6" has a screen size of 5.9, and it gets handled as a tablet device
        /// Since there are a lot of varriations within the 5-7 inch range, this range is split into 3 smaller groupnings
        /// Grouping 2 is the smallest grouping and it counts as the smallest device
        /// There is still a slight chance a bigger device like a phone or small tablet device could be placed within this range
        /// </summary>
        else if (deviceInch >= 5.45f && deviceInch < 7 && deviceDpi > 140 || deviceInch >= 7 && deviceDpi < 140)
        {
            deviceSize = DeviceSize.SmartphoneL;
        }
        /// <summary>
        /// The iPhone 6+ 6s+ and 6+ Plus have a screen size of about 5.5"
        /// This is the middle grouping of 3 groups. Grouping 3 being the smallest and grouping 1 being the largest.
        /// </summary>
        else if (deviceInch >= 4 && deviceInch < 5.45f && deviceDpi > 140 || deviceInch >= 5.45f && deviceDpi < 140)
        {
            deviceSize = DeviceSize.SmartphoneM;
        }
        /// <summary>
        /// The iPhone 4 and 4S have a screen size of 3,5" and are one of the smallest compared to all of the other smartphone devices
        /// No other devices were declared as way smaller then 3.5, so the everything smaller then 4 is the smallest grouping.
        /// </summary>
        else
        {
            deviceSize = DeviceSize.SmartphoneS;
        }

        //Debug the UI size
        if(debugDeviceSize != null)
        {
            //Check complete 
            if (deviceSize == DeviceSize.Monitor)
            {
                debugDeviceSize.text = "Monitor";
            }
            //Check tablet sizes
            else if (deviceSize == DeviceSize.TabletL)
            {
                debugDeviceSize.text = "Tablet L";
            }
            else if (deviceSize == DeviceSize.TabletM)
            {
                debugDeviceSize.text = "Tablet M";
            }
            else if (deviceSize == DeviceSize.TabletS)
            {
                debugDeviceSize.text = "Tablet S";
            }
            //Check smartphone sizes
            else if (deviceSize == DeviceSize.SmartphoneL)
            {
                debugDeviceSize.text = "Smartphone L";
            }
            else if (deviceSize == DeviceSize.SmartphoneM)
            {
                debugDeviceSize.text = "Smartphone M";
            }
            else if (deviceSize == DeviceSize.SmartphoneS)
            {
                debugDeviceSize.text = "Smartphone S";
            }
            //Possible Error
            else
            {
                debugDeviceSize.text = "ERROR";
            }
        }

        ///<Summary>
        /// The measuring for a harware device width and height and the calculation to a ratio
        /// The format of a FHD and 2k device is 16:9
        /// But because I want to be prepared for the most possible versions of possible devices I wrote a track order for
        /// checking all of the device possibilities depending on the measured decimal ratio.
        /// I take the widescreen ratio 16:9 as a standard
        /// </Summary>
        // All of the device resolutions an ratios to orientes by:
            //0.5625f = 16:9 widescreen (FHD/2k)
            //0.50f = 16:10 widescreen Widescreen extra height
            //0.75f = 4:3 Classic TV format
            //0.46875 = 21:9 (Cinemascope)

        //Use a breakpoint instead of just the one ratio, because a small decimal error could accur because of the coding
        /// The conversion of decimal numbers to integers is a part of the problem.
        /// Not only the 16:9 ratio would be detected ("1,77") but also all of the other ratios that are a bit taller and smaller then
        /// the exact number
        /// That is why there are break points in deciding what ratio is decteced. The break point has a small thickness which accounts for inconsistencies
        /// due to the code conversions, or physical screen sizes with a different resolution per millimeter/pixels per inch

        //Checkpoint 1: display texel "16:9" but slightly taller (mostly tablet sizes)
        if (currentRatio >= 1.5f && currentRatio < 1.7f)
        {
            deviceRatio = DeviceAspectRatio.WidescreenExtraHeight;
        }
        //Checkpoint 2: Standard 16:9 ratio (wider)
        else if (currentRatio >= 1.7f && currentRatio < 1.8f)
        {
            // 16:9 is about 1.78, inside this band; 16:10 is 1.6 and goes to the previous band.
            deviceRatio = DeviceAspectRatio.Widescreen;
        }
        //Checkpoint 3: wider then standard 16:9 ratio (and even wider) (mostly smartphones)
        else if (currentRatio >= 1.8f)
        {
            deviceRatio = DeviceAspectRatio.CustomRatio;
        }
        //Checkpoint 4: Old TV format
        else if (currentRatio > 1.2f && currentRatio < 1.5f)
        {
            deviceRatio = DeviceAspectRatio.ClassicTv;
        }
        //Any other ratio falls back to widescreen
        else
        {
            deviceRatio = DeviceAspectRatio.Widescreen;
        }

        //Show the device information in a debug text
        if (deviceInfo != null)
            deviceInfo.text = "DPI = " + deviceDpi + Environment.NewLine + "Resolution = " + deviceResolution + Environment.NewLine + "Ratio = " + deviceRatio + " ("+ currentRatio + ")" + Environment.NewLine + "Physical size = X: " + physicalSizeX + " Y: " + physicalSizeY;

        //Sets the border size of the device
        if (deviceSize == DeviceSize.SmartphoneS || deviceSize == DeviceSize.SmartphoneM || deviceSize == DeviceSize.SmartphoneL)
        {
            border = borderSmartphone;
        }
        else if(deviceSize == DeviceSize.TabletS || deviceSize == DeviceSize.TabletM || deviceSize == DeviceSize.TabletL)
        {
            border = borderTablet;
        }
        else if (deviceSize == DeviceSize.Monitor)
        {
            border = borderMonitor;
        }
    }
}
