/*
 * Holds the Shell route keys, and the ShellNavigateBack message carries one of them as its
 * payload.
 */
namespace SyveRio.Helpers
{
    /// <summary>
    /// Shell routes: each member's name is its route string, so names keep their spelling as
    /// written.
    /// </summary>
    public enum PageNames
    {
        /// <summary>
        /// The members have no explicit values, so each one's number is its position counting from
        /// zero. Inserting a member in the middle shifts the numbers of every member after it, but
        /// their names stay the same.
        /// </summary>
        aboutus,
        addMoniterVitalSigns,
        balance,
        baseBookAppointment,
        booking,
        bookingdetail,
        changepassword,
        changeusername,
        chatting,
        chattingdetails,
        checkEligibility,
        complaints,
        doctordetail,
        home,
        homeappointment,
        homehomeHealthCare,
        homevirtualConsulltation,
        invoices,
        login,
        loginbymobileandid,
        medicalchildVaccine,
        medicalfile,
        medicalmedications,
        monitorVitalPage,
        mydoctor,
        myfamily,
        myvisits,
        nearsetappointment,
        newsdetail,
        newshell,
        notification,
        paymentcards,
        paymenthistorypage,
        paymentnewcard,
        pharmacy,
        profile,
        searchspecialty,
        services,
        setting,
        trackmoniterVitalSigns,
        validate,
        verifycode,
        visionMeasurements,
        visits,
        visitsappointment,
        visitsdetails,
        welcomechat
    }
}
