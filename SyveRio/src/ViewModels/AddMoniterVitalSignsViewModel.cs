/*
 * Records one or two vital sign readings for a family member in a dialog, and shows health advice
 * for some kinds of reading. The constructor loads the family list. It then waits for a
 * DialogParameters message from the opener, which sets the vital codes, the texts and the patient;
 * after that the display name is looked up from the service. The add command validates the inputs,
 * picks a branch by vital code and saves each reading through the monitor service. On a successful
 * save it broadcasts a VitalNavigation message and pops every modal page. Advice for glucose,
 * weight and blood pressure appears as toasts, and exceptions are swallowed, in some cases after
 * closing the modals.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Interfaces;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.MonitorVitalSignsService;
using SyveRio.Shared;
using SyveRio.Validations;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


namespace SyveRio.ViewModels;
// Monitor Vital Signs
public class AddMoniterVitalSignsViewModel
    : BaseViewModel
{
    /// <summary>
    /// Vital codes that select the single-value branches of the add command; LengthVitalCode also
    /// identifies the stored height record used for the weight BMI advice.
    /// </summary>
    private const int GlucoseVitalCode = 1678;
    private const int LengthVitalCode = 1684;
    private const int WeightVitalCode = 1685;

    public Validatable<string> ValueVitalSigns { get; private set; }
    /// <summary>
    /// Resolved once per view model from the DependencyService; used to read code names, to read
    /// the patient's stored vitals and to save new readings.
    /// </summary>
    private readonly IMonitorVitalSignsService monitorVitalSigns = DependencyService.Get<IMonitorVitalSignsService>();
    public Validatable<string> ValueVitalSignsSec { get; private set; }
    private bool showSecondValue;
    private int vital;
    private string vitalName;
    private int vitalSec;
    private int patientSeq;
    /// <summary>
    /// Its value is sent unchanged with every saved reading, and no rules are attached to it.
    /// </summary>
    public Validatable<string> Note { get; set; }

    /// <summary>
    /// Controls whether the second input is shown; the message handler sets it to true for any
    /// non-zero second code.
    /// </summary>
    public bool ShowSecondValue
    {
        get => showSecondValue;
        set
        {
            if (showSecondValue != value)
            {
                showSecondValue = value;
                OnPropertyChanged(nameof(ShowSecondValue));  // مهم لتحديث الواجهة
            }
        }
    }

    private string message = "";
    /// <summary>
    /// Unit hint for weight or height, in Arabic or English depending on Helpers.Settings.IsArabic;
    /// it stays empty for every other vital.
    /// </summary>
    public string Message
    {
        get => message;
        set
        {
            if (message != value)
            {
                message = value;
                OnPropertyChanged(nameof(Message));  // مهم لتحديث الواجهة
            }
        }
    }




    public AddMoniterVitalSignsViewModel()
    {
        
        ValueVitalSigns = new Validatable<string>();
        ValueVitalSignsSec = new Validatable<string>();
        Note = new Validatable<string>();
        Name = new Validatable<string>();


        try
        {

           // The mapping runs inside Task.Run and is waited on, so Family is filled before
           // AddValidations looks up the selected patient in it.
           System.Threading.Tasks.Task.Run(() =>
            {
                if (Helpers.Settings.FamilyList != null)
                {
                    var familyPatient = Helpers.Settings.FamilyList;
                    var mappedcheckFamilyPatients = familyPatient.Select(t => new PatientDisplayModel(t));
                
                    Family = new ObservableCollection<PatientDisplayModel>(mappedcheckFamilyPatients);
                }
            }).Wait();

            // Only the first DialogParameters message is handled, because the handler unregisters
            // itself at the end. Each key is optional, and a missing key keeps the current value.
            WeakReferenceMessenger.Default.Register<DialogParameters>(this, (r, parameters) =>
            {
                if (parameters.Value.ContainsKey("Title"))
                {
                    Title = parameters.Value["Title"];
                }

                if (parameters.Value.ContainsKey("OkText"))
                {
                    OkText = parameters.Value["OkText"];
                }

                if (parameters.Value.ContainsKey("CancelText"))
                {
                    CancelText = parameters.Value["CancelText"];
                }
                if (parameters.Value.ContainsKey("Vital"))
                {
                    // Example: a Vital equal to WeightVitalCode gives the kilogram hint,
                    // LengthVitalCode gives the meter hint, and any other code leaves Message
                    // unchanged.
                    Vital = int.Parse(parameters.Value["Vital"]);

                    if (Vital.Equals(WeightVitalCode))
                    {
                  
                        Message = Helpers.Settings.IsArabic ? "يرجى التأكد من إدخال الوزن (بـ كيلوغرام)." : "Please make sure to enter the weight (in kilograms).";
                    }
                    if (Vital.Equals(LengthVitalCode))
                    {
                        Message = Helpers.Settings.IsArabic ? "يرجى التأكد من إدخال الطول (بالمتر)." : "Please make sure to enter the height (in meters).";
                    }
                }
                if (parameters.Value.ContainsKey("VitalSec"))
                {
                    VitalSec = int.Parse(parameters.Value["VitalSec"]);
                
                    // Reset first so that a VitalSec of 0 hides the second input and any other
                    // code shows it.
                    ShowSecondValue = false;
                    if (!VitalSec.Equals(0))
                    {
                        ShowSecondValue = true;
                    }
                }
                if (parameters.Value.ContainsKey("PatientSeq"))
                {
                    PatientSeq = int.Parse(parameters.Value["PatientSeq"]);
                }
            

                // Unregistering before FillData means the name lookup uses the codes from this one
                // message only.
                WeakReferenceMessenger.Default.Unregister<DialogParameters>(this);
                FillData(Vital, VitalSec);

            });

         

            AddValidations();
        }
        catch { }
    }

    /// <summary>
    /// Builds the display name from the service's code list. Example: Vital named "X" and VitalSec
    /// named "Y" give "X / Y", and a VitalSec of 0 gives just "X". VitalName is set only when the
    /// service returns a List. Because the method is async void, its errors do not reach the
    /// constructor's catch.
    /// </summary>
    private async void FillData(int code, int codeSec)
    {
        IEnumerable<ReadModel> modelResult = await monitorVitalSigns.ReadVitalSignsCode();
        if (modelResult is List<ReadModel> result)
        {

            VitalName = result.FirstOrDefault(x => x.Id.Equals(code)).Name;
            if (!codeSec.Equals(0))
            {
                VitalName = $"{VitalName} / {result.FirstOrDefault(x => x.Id.Equals(codeSec)).Name}";
            }
        }
    }

    /// <summary>
    /// Attaches the rules, then picks the patient: the family member matching PatientId when it is
    /// set, otherwise the one flagged IsMain. That member's first name, in the current language, is
    /// copied into Name.
    /// </summary>
    private void AddValidations()
    {
        ValueVitalSigns.Validations.Add(new VitalSignsRule());
        // VitalSec comes later with the opener's parameters; Validate checks the second value only
        // when it is not 0.
        ValueVitalSignsSec.Validations.Add(new VitalSignsRule());
        var childFamily = PatientId != null ? Helpers.Settings.FamilyList.FirstOrDefault(x => x.PatientId == PatientId) : Helpers.Settings.FamilyList.FirstOrDefault(x => x.IsMain);
        if (childFamily != null)
        {
            Name.Value = Helpers.Settings.IsArabic ? childFamily.ArabicFirstName : childFamily.EnglishFirstName;
            PatientId = childFamily.PatientId;

        }


        Name.Validations.Add(new IsNotNullOrEmptyRule<string>
        {
            ValidationMessage = string.Format(Errors.RequiredField,
              Display.Name)
        });




        // Assigning SelectedPatient also writes PatientId through its setter, so the picker and
        // the id start out in agreement.
        SelectedPatient = Family.FirstOrDefault(x => x.PatientId == PatientId);



    }

    public Validatable<string> Name { get; set; }

    private PatientDisplayModel _selectedPatient;
    /// <summary>
    /// A new selection updates PatientId, and a null selection clears it; the PatientId setter does
    /// not update the selection in return.
    /// </summary>
    public PatientDisplayModel SelectedPatient
    {
        get => _selectedPatient;
        set
        {
            if (_selectedPatient != value)
            {
                _selectedPatient = value;
                OnPropertyChanged(nameof(SelectedPatient));

                PatientId = _selectedPatient?.PatientId;
            }
        }
    }

    private int? _patientId;
    public int? PatientId
    {
        get => _patientId;
        set
        {
            if (_patientId != value)
            {
                _patientId = value;
                OnPropertyChanged(nameof(PatientId));

              
            }
        }
    }
    /// <summary>
    /// Built once in the constructor from Helpers.Settings.FamilyList; it stays null when that list
    /// is null.
    /// </summary>
    public ObservableCollection<PatientDisplayModel> Family { get; set; }

    private FlowDirection flowDirection;
    public FlowDirection FlowDirection
    {
        get => flowDirection;
        set => SetProperty(ref flowDirection, value);
    }

    private string okText = Display.Ok;
    public string OkText
    {
        get => okText;
        set => SetProperty(ref okText, value);
    }

    private string buttonText;
    public string ButtonText
    {
        get => buttonText;
        set => SetProperty(ref buttonText, value);
    }
    private string cancelText = Display.No;
    public string CancelText
    {
        get => cancelText;
        set => SetProperty(ref cancelText, value);
    }

    public int VitalSec
    {
        get
        {
            return vitalSec;
        }
        set
        {
            SetProperty(ref vitalSec, value);
        }
    }
    public int Vital
    {
        get
        {
            return vital;
        }
        set
        {
            SetProperty(ref vital, value);
        }
    }

    public string VitalName
    {
        get
        {
            return vitalName;
        }
        set
        {
            SetProperty(ref vitalName, value);
        }
    }

    /// <summary>
    /// Comes from the opener's parameters and is used only to read stored vitals for the BMI
    /// advice; saved readings use PatientId instead.
    /// </summary>
    public int PatientSeq
    {
        get
        {
            return patientSeq;
        }
        set
        {
            SetProperty(ref patientSeq, value);
        }
    }

    bool ValidateValueCommand()
    {
        return ValueVitalSigns.Validate();
    }

    bool ValidateValueSecCommand()
    {
        return ValueVitalSignsSec.Validate();
    }

    bool ValidateNameCommand()
    {
        return Name.Validate();
    }

    /// <summary>
    /// Every validator is called without short-circuiting, so each field shows its messages at
    /// once. With VitalSec at 0, result stays true, and only the name and the first value decide
    /// the outcome.
    /// </summary>
    public bool Validate()
    {
        bool result = true;
        var valueName = ValidateNameCommand();
        var valueVital = ValidateValueCommand();
        if (!VitalSec.Equals(0))
        {
            result = ValidateValueSecCommand();
        }
        return valueVital && valueName && result;
    }



    /// <summary>
    /// A new Command is built on every get. With one code, Vital chooses the branch: glucose shows
    /// sugar advice and then saves; weight shows BMI advice when a stored height exists and then
    /// saves; length just saves. With two codes, both values are saved first, then blood pressure
    /// advice is shown, treating the first value as systolic and the second as diastolic.
    /// </summary>
    public ICommand AddVitalSignsCommand => new Command(async () =>
    {
        var valid = Validate();
        if (!valid)
        {
            return;
        }
        if (valid)
        {
            try
            {
                if (VitalSec.Equals(0))
                {
                    // Keep this just for glucose 
                    if (Vital.Equals(GlucoseVitalCode))
                    {
                        ValidateBloodSugar(decimal.Parse(ValueVitalSigns.Value));
                        await ResultMoniterVitalSigns(decimal.Parse(ValueVitalSigns.Value), decimal.Zero);
                    }
                    // Keep this just for weight 
                    else if (Vital.Equals(WeightVitalCode))
                    {
                        // The stored vitals are read to find the first record carrying
                        // LengthVitalCode. The weight is saved only when the service returns a
                        // List, whether or not a height was found.
                        IEnumerable<PatientMonitorVitalsModel> modelResult = await monitorVitalSigns.ReadVitalSignsValue(PatientSeq);
                        if (modelResult is List<PatientMonitorVitalsModel> result)
                        {
                            var height = result.FirstOrDefault(x => x.VitalCode.Equals(LengthVitalCode));
                            if (height != null)
                            {
                                // Example: 70 kg with a stored height of 1.75 m gives 70 / 3.0625
                                // ≈ 22.86, so the normal-weight text is shown for 20.5 seconds.
                                var bmiAdvice = ValidateWeightRange(decimal.Parse(ValueVitalSigns.Value), height.Value.Value);

                                Toast.Instance.Show<ToastPage>(new { Message = bmiAdvice, Duration = 20500 });
                            }
                            await ResultMoniterVitalSigns(decimal.Parse(ValueVitalSigns.Value), decimal.Zero);
                        }

                    }
                    else if (Vital.Equals(LengthVitalCode))
                    {
                        await ResultMoniterVitalSigns(decimal.Parse(ValueVitalSigns.Value), decimal.Zero);

                    }
                }
                else
                {
                    await ResultMoniterVitalSigns(decimal.Parse(ValueVitalSigns.Value), decimal.Parse(ValueVitalSignsSec.Value));
                    ValidateBloodPressure(decimal.Parse(ValueVitalSigns.Value), decimal.Parse(ValueVitalSignsSec.Value));
                }

            }
            catch (Exception)
            {
                // Input text that does not parse as a decimal, or a failed read of stored vitals,
                // lands here before anything is saved, and every modal page is closed.
                await CloseAllModals();
            }

        }

    });

    /// <summary>
    /// Saves value under Vital for PatientId. When value2 is not zero and the first save succeeded,
    /// it saves a second record under VitalSec, parsing the text field again rather than using
    /// value2. It then broadcasts (Vital, VitalSec, "") and closes the modals. When value2 is zero,
    /// a successful first save broadcasts (Vital, 0, "") instead, so a second value entered as 0
    /// takes the single-value path. Exceptions are swallowed and the dialog stays open.
    /// </summary>
    private async Task ResultMoniterVitalSigns(decimal value, decimal value2)
    {
        try
        {

            var addMoniterVitalSigns = await monitorVitalSigns.AddMoniterVitalSigns(new AddPatientMonitorVitals
            {
                Value = value,
                PatientSeq = PatientId.Value,
                Vital = Vital,
                Note = Note.Value
            });
            if (!value2.Equals(decimal.Zero))
            {
                if (addMoniterVitalSigns)
                {
                    var addMoniterVitalSigns2 = await monitorVitalSigns.AddMoniterVitalSigns(new AddPatientMonitorVitals
                    {
                        Value = decimal.Parse(ValueVitalSignsSec.Value),
                        PatientSeq = PatientId.Value,
                        Vital = VitalSec,
                        Note = Note.Value
                    });
                    if (addMoniterVitalSigns2)
                    {
                        WeakReferenceMessenger.Default.Send(new VitalNavigation(Tuple.Create(Vital, VitalSec, "")));
                        await CloseAllModals();
                    }
                }
            }

            if (addMoniterVitalSigns && value2.Equals(decimal.Zero))
            {
                WeakReferenceMessenger.Default.Send(new VitalNavigation(Tuple.Create(Vital, 0, "")));
                await CloseAllModals();
            }
        }
        catch { }
    }

    /// <summary>
    /// Pops modal pages one at a time until the stack is empty, so any pages stacked above this
    /// dialog close too; an error ends the loop silently.
    /// </summary>
    private async Task CloseAllModals()
    {
        try
        {
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                {

                    await Shell.Current.Navigation.PopModalAsync();
                }

            }
        }
        catch { }
    }

    /// <summary>
    /// Checks weight before height, so (0, 0) returns the weight message; the text is English only,
    /// whatever IsArabic says.
    /// </summary>
    public static string ValidateWeightAndHeight(decimal weight, decimal height)
    {
        if (weight <= 0)
        {
            return "Please make sure to enter the weight (in kilograms).";
        }

        if (height <= 0)
        {
            return "Please make sure to enter the height (in meters).";
        }

        return "Weight and height have been entered correctly.";
    }
    /// <summary>
    /// Closes every modal page first, then sends ConfirmDialog with No so that a listener learns
    /// the dialog was dismissed.
    /// </summary>
    public ICommand CommandCancel => new Command(async () =>
    {
        try
        {
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                {

                    await Shell.Current.Navigation.PopModalAsync();
                }

            }

            WeakReferenceMessenger.Default.Send(new ConfirmDialog(PopupMessageDialogResult.No));

        }
        catch { }
    });
    /// <summary>
    /// Advice appears as a 30.5 second toast, and the method always returns an empty string. Values
    /// from 20 to under 60 give the low message, values above 160 up to 400 give the high message,
    /// and anything else shows nothing. Example: 55 gives the low toast, 180 the high toast, 100
    /// none.
    /// </summary>
    private string ValidateBloodSugar(decimal value)
    {


        if ((value > 20 || value < 400))
        {
            if (value >= 20 && value < 60)
            {

                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "مستوى السكر منخفض، يُفضل حجز موعد مع طبيب الباطنية " : "Blood sugar level is low; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });


            }
            else if (value >= 60 && value <= 160)
            {


            }
            else if (value > 160 && value <= 400)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "مستوى السكر مرتفع، يُفضل حجز موعد مع طبيب الباطنية " : "Blood sugar level is high; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });

            }
        }

        return "";
    }

    /// <summary>
    /// Systolic and diastolic are judged separately, so two toasts can appear together. Systolic
    /// above 80 up to 90 is low, and above 140 but below 200 is high. Diastolic above 50 but below
    /// 60 is low, and above 90 but below 120 is high. Example: 150/95 shows both high toasts,
    /// 120/80 shows none. The method always returns an empty string.
    /// </summary>
    private string ValidateBloodPressure(decimal systolic, decimal diastolic)
    {


        if ((systolic >= 80 || systolic <= 200))
        {
            if (systolic > 80 && systolic <= 90)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "الضغط الانقباضي منخفض يُفضل حجز موعد مع طبيب الباطنية."
                      : "Systolic blood pressure is low; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });

            }
            else if (systolic > 90 && systolic <= 140)
            {



            }
            else if (systolic > 140 && systolic < 200)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "الضغط الانقباضي مرتفع يُفضل حجز موعد مع طبيب الباطنية."
                       : "Systolic blood pressure is high; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });
            }
        }

        if ((diastolic >= 50 || diastolic <= 120))
        {
            if (diastolic > 50 && diastolic < 60)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "الضغط الانبساطي منخفض يُفضل حجز موعد مع طبيب الباطنية."
                     : "Diastolic blood pressure is low; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });

            }
            else if (diastolic >= 60 && diastolic <= 90)
            {



            }
            else if (diastolic > 90 && diastolic < 120)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Helpers.Settings.IsArabic ? "الضغط الانبساطي مرتفع يُفضل حجز موعد مع طبيب الباطنية."
                     : "Diastolic blood pressure is high; it is recommended to schedule an appointment with an internal medicine doctor.", Duration = 30500 });
            }
        }
        return "";
    }
    /// <summary>
    /// Returns the advice text instead of showing it; the weight branch of the add command shows it
    /// as a toast. Example: 95 kg at 1.70 m gives about 32.9 and falls to the last branch, while 80
    /// kg at 1.80 m gives about 24.7, which counts as normal. A height of 0 makes the decimal
    /// division throw, and the add command's catch handles that.
    /// </summary>
    private string ValidateWeightRange(decimal weight, decimal height)
    {


        // Calculate BMI = weight / (height^2)
        double bmi = (double)(weight / (height * height));

        // The weight is compared according to the BMI ranges
        if (bmi < 18.5)
        {
            return Helpers.Settings.IsArabic ? "الوزن أقل من الطبيعي, يُفضل استشارة الطبيب."
             : "Underweight, Consult a doctor.";
        }
        else if (bmi >= 18.5 && bmi <= 24.9)
        {
            return Helpers.Settings.IsArabic ? "الوزن ضمن النطاق الطبيعي."
                      : "Normal weight.";
        }
        else if (bmi >= 25 && bmi <= 29.9)
        {
            return Helpers.Settings.IsArabic ? "الوزن زائد, يُفضل متابعة النظام الغذائي."
                  : "Overweight, Consider a diet plan.";

        }
        else
        {
            return Helpers.Settings.IsArabic ? "الوزن اعلى من النطاق الطبيعي, يُفضل استشارة الطبيب."
                 : "Obesity, Please consult a doctor.";
        }


    }

}
