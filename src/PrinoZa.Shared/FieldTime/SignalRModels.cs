/*
 * Plain request models for changing an employee's emergency contact, setting layoff status and
 * adding an employee to a job.
 */
namespace PrinoZa.Shared.Models.FieldTime;

public class UpdateEmployeesInfoEmergencyRequestModel
{
	public int EmployeeID
	{
		get;
		set;
	}

	public string EMPHONEMERGENCY
	{
		get;
		set;
	}

	public string EmergencyContact
	{
		get;
		set;
	}
}
public class UpdateEmployeesInfoLayoffRequestModel
{
	public int EmployeeID
	{
		get;
		set;
	}

	public bool Layoff
	{
		get;
		set;
	}
}
public class AddEmployeeToJobRequestModel
{
	public int EmployeeId
	{
		get;
		set;
	}

	public int JobNumber
	{
		get;
		set;
	}

	public string TimeRecordTrade
	{
		get;
		set;
	}

	public string Team
	{
		get;
		set;
	}

	/// <summary>
	/// Defaults to the day shift, like FilterValueShift on the page model.
	/// </summary>
	public Shifts? TSShift
	{
		get;
		set;
	} = Shifts.Day;

}
